// Working replacement for the widget library MonoGameWidgets that the screens use.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using MonoGameWidgets.Utils;

namespace MonoGameWidgets.Widgets.Common
{
    /// <summary>
    /// Something on screen that takes input, updates and draws, shifted by the offset its
    /// container gives it.
    /// </summary>
    public interface IWidget
    {
        void HandleInput(InputManager inputManager);
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime);
        void SetDrawOffset(Vector2 offset);
    }

    /// <summary>
    /// A widget that does nothing: an empty place in a list.
    /// </summary>
    public class NullWidget : IWidget
    {
        public void HandleInput(InputManager inputManager)
        {
        }

        public void Update(GameTime gameTime)
        {
        }

        public void Draw(GameTime gameTime)
        {
        }

        public void SetDrawOffset(Vector2 offset)
        {
        }
    }

    /// <summary>
    /// Widgets moved together: each child gets the composite's offset plus its own.
    /// </summary>
    public class OffsetCompositeWidget : IWidget
    {
        private readonly List<KeyValuePair<Vector2, IWidget>> _children = new List<KeyValuePair<Vector2, IWidget>>();

        public void Add(Vector2 offset, IWidget widget)
        {
            _children.Add(new KeyValuePair<Vector2, IWidget>(offset, widget));
        }

        public void HandleInput(InputManager inputManager)
        {
            foreach (var child in _children)
            {
                child.Value.HandleInput(inputManager);
            }
        }

        public void Update(GameTime gameTime)
        {
            foreach (var child in _children)
            {
                child.Value.Update(gameTime);
            }
        }

        public void Draw(GameTime gameTime)
        {
            foreach (var child in _children)
            {
                child.Value.Draw(gameTime);
            }
        }

        public void SetDrawOffset(Vector2 offset)
        {
            foreach (var child in _children)
            {
                child.Value.SetDrawOffset(offset + child.Key);
            }
        }
    }
}
