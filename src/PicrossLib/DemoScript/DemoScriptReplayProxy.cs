/*
 * Replays a scripted tutorial on top of another input handler. The constructor builds an ordered
 * list of actions: message panels, hint highlights, highlight cues, pauses and recorded touch
 * gestures. Once Start is called, UpdateInner walks that list one action at a time, calling Init,
 * Update and Teardown on each. Recorded touch points are stored in board-cell units and converted
 * to pixels through the anchor rectangle, so the same script fits any board size. Update and Draw
 * always reach NextHandler; touches reach it only after the last action has finished, while until
 * then presses and moves are dropped and releases go to the current action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace PicrossLib.DemoScript
{
    /// <summary>
    /// Acts as a link in an IUserInputHandler chain: it sits in front of NextHandler, drawing and
    /// updating it, and holds back user touches until its script is exhausted.
    /// </summary>
    public class DemoScriptReplayProxy : IUserInputHandler
    {
        private readonly Microsoft.Xna.Framework.Content.ContentManager _contentManager;
        private readonly MainScreenUIElement _mainScreen;
        private readonly SpriteFont _guideFont;
        private readonly Texture2D _guideBgFooter;
        private readonly Texture2D _guideBgSide;
        private readonly Texture2D _guideBgHeader;
        /// <summary>
        /// The whole script in playback order. Script() fills it during construction, and FetchNext
        /// then reads it by _index; nothing removes entries.
        /// </summary>
        private readonly List<IAction> _list = new List<IAction>();
        /// <summary>
        /// Stays false until Start, so UpdateInner does nothing before then even though the list is
        /// already built.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Starts as a ZeroAction so Draw, OnReleased and UpdateInner have an object to call before
        /// the first real action is fetched, and it is set back to one when the list runs out.
        /// </summary>
        private IAction _currentAction = new ZeroAction();
        /// <summary>
        /// Position of _currentAction in _list. Start sets it to -1 so the first FetchNext lands on
        /// entry 0.
        /// </summary>
        private int _index;
        private readonly Texture2D _highlightSprite;
        /// <summary>
        /// Set once FetchNext finds no more entries. From then on the touch handlers forward
        /// everything to NextHandler instead of holding it back.
        /// </summary>
        private bool _done;
        /// <summary>
        /// Size of one board cell in pixels, taken as a fifth of the anchor's width and height
        /// because the demo board is 5 x 5.
        /// </summary>
        private readonly Vector2 _cellSize;
        /// <summary>
        /// Pixel position of the board's top-left corner; Translate adds it after scaling by
        /// _cellSize.
        /// </summary>
        private readonly Vector2 _boardOrigin;
        private readonly SpriteFont _guideButtonFont;

        /// <summary>
        /// The anchor rectangle is the on-screen area of the 5 x 5 board. All recorded touch
        /// coordinates and message positions are scaled against it, so it must be known before
        /// Script() runs at the end of the constructor.
        /// </summary>
        public DemoScriptReplayProxy(Microsoft.Xna.Framework.Content.ContentManager contentManager, Rectangle anchor, MainScreenUIElement mainScreen)
        {
            _contentManager = contentManager;
            _mainScreen = mainScreen;

            // Example: an anchor of Left 40, Top 200, Width 400, Height 400 gives 80 x 80 pixel
            // cells and an origin of (40, 200).
            _cellSize = new Vector2(anchor.Width/5f, anchor.Height/5f);
            _boardOrigin = new Vector2(anchor.Left, anchor.Top);

            // Builds the complete action list now, so it is ready before Start is called. Calling
            // Script again would append a second copy.
            Script();
        }

        /// <summary>
        /// Maps board-cell units to pixels. With 80-pixel cells and origin (40, 200), the point
        /// (3.68, 0.31) becomes (334.4, 224.8).
        /// </summary>
        private Vector2 Translate(Vector2 v) { return v * _cellSize + _boardOrigin; }

        /// <summary>
        /// Searches from the current position onward and returns the first RecordedAction, skipping
        /// messages, pauses and highlights. After Start, _index is -1, and Skip with a negative
        /// count skips nothing. First throws InvalidOperationException when no RecordedAction
        /// remains.
        /// </summary>
        public RecordedAction FindNext<T>()
        {
            return (RecordedAction) _list.Skip(_index).First(q => q is RecordedAction);
        }

        /// <summary>
        /// Arms playback. The action that is current at that moment (initially the ZeroAction) is
        /// torn down on the next Update once it reports Done, and FetchNext then moves to entry 0.
        /// </summary>
        public void Start()
        {
            _running = true;
            _index = -1;
        }

        /// <summary>
        /// While the script runs, a real finger drag is ignored, so the user cannot change the
        /// board under the replay.
        /// </summary>
        public void OnMoved(TouchLocation touch)
        {
            if (_done)
            {
                NextHandler.OnMoved(touch);
                return;
            }
        }

        /// <summary>
        /// Before the script ends, a release is the only user touch that reaches the script, and it
        /// goes to the current action. This is how an action can react to a tap by the user.
        /// </summary>
        public void OnReleased(TouchLocation touch)
        {
            if (_done)
            {
                NextHandler.OnReleased(touch);
                return;
            }

            _currentAction.OnReleased(touch);
        }

        /// <summary>
        /// Presses are dropped while the script runs, just like moves.
        /// </summary>
        public void OnPressed(TouchLocation touch)
        {
            if (_done)
            {
                NextHandler.OnPressed(touch);
                return;
            }
        }

        /// <summary>
        /// Must be set through Than before Update or Draw is called, and before any touch arrives
        /// after the script ends, because those paths use it without a null check.
        /// </summary>
        public IUserInputHandler NextHandler { get; set; }

        /// <summary>
        /// The wrapped handler draws first, so the current action's overlay is painted on top of
        /// the board.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            NextHandler.Draw(spriteBatch);

            if (_currentAction != null)
            { _currentAction.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// The script is advanced before the wrapped handler updates, so effects from actions fired
        /// this frame are handled in the same frame's NextHandler.Update.
        /// </summary>
        public void Update(TimeSpan time, TimeSpan elapsedTime)
        {
            // The script's clock passes through Mul. With factor 1 the times are unchanged,
            // whereas factor 2 would hand UpdateInner 2 s for every 1 s of game time.
            UpdateInner(Mul(time, 1), Mul(elapsedTime, 1));
            NextHandler.Update(time, elapsedTime);
        }

        /// <summary>
        /// Scales a duration by going through TotalSeconds as a double and building a new TimeSpan
        /// from the product.
        /// </summary>
        private TimeSpan Mul(TimeSpan span, int factor) { return TimeSpan.FromSeconds(span.TotalSeconds*factor); }

        /// <summary>
        /// Sets the handler this proxy wraps and returns the proxy itself, so a caller can write
        /// proxy.Than(board) and register the result in place of the board's handler.
        /// </summary>
        public IUserInputHandler Than(IUserInputHandler h)
        {
            NextHandler = h;
            return this;
        }

        /// <summary>
        /// Advances _index before reading it, so with _index at -1 the first call returns entry 0.
        /// Returns false, leaving _currentAction unchanged, once _index passes the end of the list.
        /// </summary>
        private bool FetchNext()
        {
            _index++;

            if (_list.Count <= _index)
            { return false; }

            _currentAction = _list[_index];
            return true;
        }

        /// <summary>
        /// Runs one frame of the script. When the current action is finished, the next one is
        /// initialised with the current total time. If the list is exhausted, the proxy switches to
        /// pass-through mode. The current action is updated with this frame's times afterwards.
        /// </summary>
        private void UpdateInner(TimeSpan totalTime, TimeSpan elapsedTime)
        {
            if (_running)
            {
                if (_currentAction.Done)
                {
                    // The finished action is torn down before its successor is initialised, so the
                    // two never overlap.
                    _currentAction.Teardown();
                    if (FetchNext())
                    { _currentAction.Init(totalTime); }
                    else
                    {
                        // A fresh ZeroAction replaces the last real action, so Draw and OnReleased
                        // no longer reach a finished script step.
                        _currentAction = new ZeroAction();
                        _done = true;
                        return;
                    }
                }

                // A freshly fetched action gets its first Update in the same frame in which it was
                // initialised.
                _currentAction.Update(totalTime, elapsedTime);

                // If the action finishes during this Update, recursing moves straight to the next
                // action instead of waiting a frame. A run of actions that finish immediately can
                // therefore play back-to-back in one call, with the depth bounded by the number of
                // list entries.
                if (_currentAction.Done)
                {
                    _currentAction.Teardown();
                    UpdateInner(totalTime, elapsedTime);
                }
            }
        }

        /// <summary>
        /// Queues a recorded input step whose delay is written as TimeSpan text; "00:00:00.2800000"
        /// parses to 0.28 s. The callback receives an IUserInputHandler chosen by RecordedAction,
        /// which also gets this proxy.
        /// </summary>
        private void ScriptAdd(string time, System.Action<IUserInputHandler> action) { _list.Add(new RecordedAction(TimeSpan.Parse(time), action, this)); }
        /// <summary>
        /// Same as the text overload but with the delay given in seconds.
        /// </summary>
        private void ScriptAdd(double seconds, System.Action<IUserInputHandler> action) { _list.Add(new RecordedAction(TimeSpan.FromSeconds(seconds), action, this)); }

        /// <summary>
        /// Adds one ShowMessage per paragraph, with paragraphs separated by a blank line
        /// (\r\n\r\n). Only the Y of the translated point is used: top 0.5 with 80-pixel cells and
        /// Top 200 gives 240 pixels. Leading and trailing CR/LF are trimmed from each paragraph,
        /// but spaces are kept.
        /// </summary>
        private void ScriptMessage(string text, double top)
        {
            var place = Translate(new Vector2(0, (float) top));

            // RemoveEmptyEntries drops the empty piece produced when text starts with a blank
            // line, as in "\r\n\r\nTap and drag...". That text yields a single message, not two.
            foreach (var item in text.Split(new[] {"\r\n\r\n"}, StringSplitOptions.RemoveEmptyEntries))
            { _list.Add(new ShowMessage(_guideBgSide, _guideBgFooter, _guideBgHeader, _guideFont, _guideButtonFont, item.Trim('\r', '\n'), place.Y, this)); }
        }

        /// <summary>
        /// Wraps the most recently added action together with a HighlightHintAction so that both
        /// run as one step. It must follow an add, since an empty list makes the index -1 and List
        /// throws. After a multi-paragraph ScriptMessage, only the last paragraph's panel gets the
        /// highlight.
        /// </summary>
        private void WithHintHighlight(bool isRowHighlight, params int[] coordinates)
        {
            _list[_list.Count - 1] = new CompositeAction(_list[_list.Count - 1], new HighlightHintAction(_mainScreen, coordinates, isRowHighlight));
        }

        /// <summary>
        /// Same as WithHintHighlight but builds the HighlightHintAction from the main screen alone,
        /// without coordinates or a row/column flag.
        /// </summary>
        private void WithHintHighlightAll() { _list[_list.Count - 1] = new CompositeAction(_list[_list.Count - 1], new HighlightHintAction(_mainScreen)); }
        /// <summary>
        /// Queues a HighlightNext cue that lasts for the given span and draws with
        /// _highlightSprite.
        /// </summary>
        private void ScriptHighlightNext(TimeSpan timeSpan) { _list.Add(new HighlightNext(timeSpan, _highlightSprite, this)); }
        private void ScriptHighlightNext(double seconds) { ScriptHighlightNext(TimeSpan.FromSeconds(seconds)); }

        /// <summary>
        /// Builds the tutorial: a message, then a highlight cue, then the recorded gesture it
        /// describes, repeated until the final message. Each gesture keeps one touch id through its
        /// Pressed, Moved and Released events and uses a new id for the next gesture. Points are in
        /// cell units: x 3.68 lies in column 3 and y 4.83 in row 4, counting from 0.
        /// </summary>
        public void Script()
        {
            ScriptMessage(
                "\r\nWelcome to the demo play. \r\nTap 'Next' to continue.\r\n\r\nYour goal is to reveal the \r\nhidden picture by colouring \r\nsquares according to clues.\r\n\r\nUsing a 5 x 5 board as an \r\nexample, look at the \r\nnumbers on the top and side.",
                0.5);

            // This message splits into three paragraphs, so only the third panel, the one about
            // the top and side numbers, gets the highlight over all hints.
            WithHintHighlightAll();

            ScriptMessage(
                "\r\nThese clues represent how many\r\nsquares need to be filled in\r\nin each row or column.\r\n\r\nStart with the largest number.",
                0.5);

            // The preceding text has two paragraphs, so the highlight is attached to "Start with
            // the largest number." only.
            WithHintHighlight(false, 0, 3);

            ScriptMessage(
                "\r\nTap and drag to select blocks.",
                0.5);

            // Recorded drag straight down column 3 from row 0 to row 4, with gaps of about
            // 0.01–0.06 s between samples, ending in a release at (3.73, 4.83).
            ScriptHighlightNext(0.8);
            ScriptAdd("00:00:00.2800000", x => x.OnPressed(new TouchLocation(6029312, TouchLocationState.Pressed, VectorTranslate(3.679487f, 0.3076923f))));
            ScriptAdd("00:00:00.0200000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.679487f, 0.3076923f))));
            ScriptAdd("00:00:00.0630000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.692308f, 0.3846154f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.705128f, 0.448718f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.717949f, 0.6666667f))));
            ScriptAdd("00:00:00.0340000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.717949f, 0.9230769f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.705128f, 1.166667f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.705128f, 1.461538f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.679487f, 1.782051f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.679487f, 2.064103f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.679487f, 2.25641f))));
            ScriptAdd("00:00:00.0270000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.666667f, 2.5f))));
            ScriptAdd("00:00:00.0260000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.666667f, 2.705128f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.641026f, 2.948718f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.641026f, 3.217949f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.641026f, 3.435897f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.641026f, 3.679487f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.653846f, 3.897436f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.666667f, 4.179487f))));
            ScriptAdd("00:00:00.0140000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.666667f, 4.230769f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.692308f, 4.435897f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.705128f, 4.564103f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.717949f, 4.692307f))));
            ScriptAdd("00:00:00.0330000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.717949f, 4.75641f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.730769f, 4.782051f))));
            ScriptAdd("00:00:00.0420000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.730769f, 4.820513f))));
            ScriptAdd("00:00:00.0570000", x => x.OnMoved(new TouchLocation(6029312, TouchLocationState.Moved, VectorTranslate(3.730769f, 4.833333f))));
            ScriptAdd("00:00:00.0410000", x => x.OnReleased(new TouchLocation(6029312, TouchLocationState.Released, VectorTranslate(3.730769f, 4.833333f))));
            ScriptMessage(
                "\r\nWhen you release finger, \r\ngame pad appears so that \r\nyou could command what to do:  \r\npaint, mark empty or clear.",
                0.5);

            // A short press-move-release at one point, made after the previous drag has been
            // released.
            ScriptHighlightNext(0.8);
            ScriptAdd("00:00:00.7810000", x => x.OnPressed(new TouchLocation(6094848, TouchLocationState.Pressed, VectorTranslate(3.089744f, 4.564103f))));
            ScriptAdd("00:00:00.0140000", x => x.OnMoved(new TouchLocation(6094848, TouchLocationState.Moved, VectorTranslate(3.089744f, 4.564103f))));
            ScriptAdd("00:00:00.0300000", x => x.OnReleased(new TouchLocation(6094848, TouchLocationState.Released, VectorTranslate(3.089744f, 4.564103f))));

            // Holds for 0.3 s before the next message.
            ScriptPause(0.3);

            ScriptMessage(
                "\r\nVery good!",
                0.5);

            ScriptMessage(
                "\r\nIt also helps to explicitly mark \r\nsquares that you know are blank.\r\n\r\nLook at columns with no elements.",
                0.5);
            // Highlights the second paragraph, "Look at columns with no elements.", and the next
            // single-paragraph message gets the same highlight.
            WithHintHighlight(false, 0, 0, 0, 4);

            ScriptMessage(
                "\r\n\r\nTap and drag to select blocks.\r\nWhen game pad appears, \r\nmark empty.",
                0.5);
            WithHintHighlight(false, 0, 0, 0, 4);

            // Drag down column 4 from row 0 to row 4. The first Moved has a zero delay because it
            // repeats the press position.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.5730000", x => x.OnPressed(new TouchLocation(6160384, TouchLocationState.Pressed, VectorTranslate(4.75641f, 0.3333333f))));
            ScriptAdd("00:00:00", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.75641f, 0.3333333f))));
            ScriptAdd("00:00:00.0390000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.75641f, 0.4102564f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.74359f, 0.4615385f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.730769f, 0.8333333f))));
            ScriptAdd("00:00:00.0140000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.717949f, 1.102564f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.717949f, 1.358974f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.730769f, 1.820513f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.717949f, 2.064103f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.730769f, 2.410256f))));
            ScriptAdd("00:00:00.0330000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.730769f, 2.641026f))));
            ScriptAdd("00:00:00.0250000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.74359f, 2.948718f))));
            ScriptAdd("00:00:00.0250000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.75641f, 3.051282f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.75641f, 3.307692f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 3.525641f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 3.641026f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 3.820513f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 3.897436f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4f))));
            ScriptAdd("00:00:00.0350000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4.076923f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4.153846f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4.217949f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.782051f, 4.25641f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.782051f, 4.282051f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.782051f, 4.320513f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.782051f, 4.371795f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4.423077f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4.448718f))));
            ScriptAdd("00:00:00.0180000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.769231f, 4.474359f))));
            ScriptAdd("00:00:00.0240000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.75641f, 4.474359f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6160384, TouchLocationState.Moved, VectorTranslate(4.75641f, 4.487179f))));
            ScriptAdd("00:00:00.0460000", x => x.OnReleased(new TouchLocation(6160384, TouchLocationState.Released, VectorTranslate(4.75641f, 4.487179f))));

            // Single tap at one point after the column-4 drag has been released.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.6390000", x => x.OnPressed(new TouchLocation(6225920, TouchLocationState.Pressed, VectorTranslate(4.897436f, 4.25641f))));
            ScriptAdd("00:00:00.0490000", x => x.OnMoved(new TouchLocation(6225920, TouchLocationState.Moved, VectorTranslate(4.897436f, 4.25641f))));
            ScriptAdd("00:00:00.0150000", x => x.OnReleased(new TouchLocation(6225920, TouchLocationState.Released, VectorTranslate(4.897436f, 4.25641f))));
            ScriptPause(0.3);

            // Single-paragraph prompt before the same sequence repeats on column 0.
            ScriptMessage(
                "\r\nRepeat for another coulmn.",
                0.5);


            // Drag down column 0 from row 0 to row 4. x drifts from 0.62 to 0.17 but never leaves
            // column 0.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0340000", x => x.OnPressed(new TouchLocation(6291456, TouchLocationState.Pressed, VectorTranslate(0.6153846f, 0.2692308f))));
            ScriptAdd("00:00:00.0390000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.6153846f, 0.2692308f))));
            ScriptAdd("00:00:00.0500000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.6025641f, 0.448718f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.5384616f, 0.7692308f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.4615385f, 1.153846f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.4102564f, 1.384615f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.3717949f, 1.551282f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.3076923f, 1.897436f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2692308f, 2.153846f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2307692f, 2.410256f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2179487f, 2.615385f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1923077f, 2.884615f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1794872f, 3.076923f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1794872f, 3.320513f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1666667f, 3.474359f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1794872f, 3.692308f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1794872f, 3.820513f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1794872f, 3.974359f))));
            ScriptAdd("00:00:00.0150000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1923077f, 4.038462f))));
            ScriptAdd("00:00:00.0280000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.1923077f, 4.179487f))));
            ScriptAdd("00:00:00.0330000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2051282f, 4.333333f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2051282f, 4.410256f))));
            ScriptAdd("00:00:00.0340000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2051282f, 4.487179f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2179487f, 4.525641f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6291456, TouchLocationState.Moved, VectorTranslate(0.2179487f, 4.551282f))));
            ScriptAdd("00:00:00.0300000", x => x.OnReleased(new TouchLocation(6291456, TouchLocationState.Released, VectorTranslate(0.2179487f, 4.551282f))));

            // Single tap after the column-0 drag has been released.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0890000", x => x.OnPressed(new TouchLocation(6356992, TouchLocationState.Pressed, VectorTranslate(1.628205f, 4.282051f))));
            ScriptAdd("00:00:00.0390000", x => x.OnMoved(new TouchLocation(6356992, TouchLocationState.Moved, VectorTranslate(1.628205f, 4.282051f))));
            ScriptAdd("00:00:00.0300000", x => x.OnReleased(new TouchLocation(6356992, TouchLocationState.Released, VectorTranslate(1.628205f, 4.282051f))));

            ScriptPause(0.3);

            ScriptMessage(
                "\r\nMarking blanks narrowed options\r\nfor rows with smaller numbers.",
                0.5);

            // Wraps the single-panel message just added with a row highlight (isRowHighlight
            // true). The next message is added without one.
            WithHintHighlight(true, 0, 1, 0, 3, 0, 4);

            ScriptMessage(
                "\r\nTap and drag to select blocks, \r\nthan paint.",
                0.5);

            // Horizontal drag along row 4 (y about 4.6) from column 1 to column 2, x 1.69 to 2.51.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.6710000", x => x.OnPressed(new TouchLocation(6422528, TouchLocationState.Pressed, VectorTranslate(1.692308f, 4.602564f))));
            ScriptAdd("00:00:00.0120000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(1.692308f, 4.602564f))));
            ScriptAdd("00:00:00.0940000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(1.730769f, 4.602564f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(1.846154f, 4.589744f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.102564f, 4.589744f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.230769f, 4.589744f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.320513f, 4.576923f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.384615f, 4.576923f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.423077f, 4.576923f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.448718f, 4.576923f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.474359f, 4.576923f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.48718f, 4.576923f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.5f, 4.576923f))));
            ScriptAdd("00:00:00.0600000", x => x.OnMoved(new TouchLocation(6422528, TouchLocationState.Moved, VectorTranslate(2.51282f, 4.576923f))));
            ScriptAdd("00:00:00.1060000", x => x.OnReleased(new TouchLocation(6422528, TouchLocationState.Released, VectorTranslate(2.51282f, 4.576923f))));

            // Single tap after the row-4 drag has been released.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0250000", x => x.OnPressed(new TouchLocation(6488064, TouchLocationState.Pressed, VectorTranslate(1.923077f, 4.192307f))));
            ScriptAdd("00:00:00.0150000", x => x.OnMoved(new TouchLocation(6488064, TouchLocationState.Moved, VectorTranslate(1.923077f, 4.192307f))));
            ScriptAdd("00:00:00.0320000", x => x.OnReleased(new TouchLocation(6488064, TouchLocationState.Released, VectorTranslate(1.923077f, 4.192307f))));

            ScriptMessage(
                "Repeat for another two rows.",
                0.5);

            // Drag across row 3 from column 1 to column 2, rising slightly from y 3.56 to 3.35.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.1070000", x => x.OnPressed(new TouchLocation(6553600, TouchLocationState.Pressed, VectorTranslate(1.628205f, 3.564103f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(1.628205f, 3.564103f))));
            ScriptAdd("00:00:00.0400000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(1.782051f, 3.48718f))));
            ScriptAdd("00:00:00.0240000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.076923f, 3.384615f))));
            ScriptAdd("00:00:00.0260000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.217949f, 3.346154f))));
            ScriptAdd("00:00:00.0430000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.307692f, 3.320513f))));
            ScriptAdd("00:00:00.0120000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.320513f, 3.320513f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.358974f, 3.320513f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.423077f, 3.333333f))));
            ScriptAdd("00:00:00.0330000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.474359f, 3.346154f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.5f, 3.346154f))));
            ScriptAdd("00:00:00.0280000", x => x.OnMoved(new TouchLocation(6553600, TouchLocationState.Moved, VectorTranslate(2.51282f, 3.346154f))));

            // Here the highlight cue is queued between the last move and the release, so it plays
            // while the recorded finger is still down.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0460000", x => x.OnReleased(new TouchLocation(6553600, TouchLocationState.Released, VectorTranslate(2.51282f, 3.346154f))));

            // This tap has only Pressed and Released, with no Moved event in between.
            ScriptAdd("00:00:00.6520000", x => x.OnPressed(new TouchLocation(6619136, TouchLocationState.Pressed, VectorTranslate(1.794872f, 3.038461f))));
            ScriptAdd("00:00:00.0320000", x => x.OnReleased(new TouchLocation(6619136, TouchLocationState.Released, VectorTranslate(1.794872f, 3.038461f))));

            // Drag across row 1 from column 1 to column 2, x 1.5 to 2.5.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0520000", x => x.OnPressed(new TouchLocation(6684672, TouchLocationState.Pressed, VectorTranslate(1.5f, 1.474359f))));
            ScriptAdd("00:00:00.0280000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(1.5f, 1.474359f))));
            ScriptAdd("00:00:00.0650000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(1.551282f, 1.474359f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(1.705128f, 1.461538f))));
            ScriptAdd("00:00:00.0320000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(1.820513f, 1.448718f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(1.974359f, 1.423077f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.038461f, 1.423077f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.128205f, 1.423077f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.192308f, 1.423077f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.24359f, 1.423077f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.282051f, 1.423077f))));
            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.320513f, 1.423077f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.346154f, 1.423077f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.358974f, 1.423077f))));
            ScriptAdd("00:00:00.0290000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.384615f, 1.423077f))));
            ScriptAdd("00:00:00.0310000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.410256f, 1.448718f))));

            ScriptAdd("00:00:00.0300000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.423077f, 1.448718f))));
            ScriptAdd("00:00:00.0940000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.435897f, 1.448718f))));
            ScriptAdd("00:00:00.0990000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.448718f, 1.448718f))));
            ScriptAdd("00:00:00.0420000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.461539f, 1.448718f))));
            ScriptAdd("00:00:00.0440000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.474359f, 1.448718f))));
            ScriptAdd("00:00:00.0660000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.48718f, 1.448718f))));
            ScriptAdd("00:00:00.0450000", x => x.OnMoved(new TouchLocation(6684672, TouchLocationState.Moved, VectorTranslate(2.5f, 1.448718f))));
            ScriptAdd("00:00:00.0600000", x => x.OnReleased(new TouchLocation(6684672, TouchLocationState.Released, VectorTranslate(2.5f, 1.448718f))));

            // Single tap after the row-1 drag has been released.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0170000", x => x.OnPressed(new TouchLocation(6750208, TouchLocationState.Pressed, VectorTranslate(1.98718f, 1.25641f))));
            ScriptAdd("00:00:00.0400000", x => x.OnReleased(new TouchLocation(6750208, TouchLocationState.Released, VectorTranslate(1.98718f, 1.25641f))));

            // Splits into three panels. The last one keeps its trailing space because Trim removes
            // only CR and LF.
            ScriptMessage(
                "\r\nCompleted rows and columns are \r\nhighlighted in gray. Look to see \r\nif anythig is unsolved.\r\n\r\nAt least one blank space \r\nmust separate groups of \r\ncoloured blocks.\r\n\r\nPaint remainig block. ",
                0.5);

            // Press-move-release on the single cell in column 1, row 2, with no drag.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0080000", x => x.OnPressed(new TouchLocation(6815744, TouchLocationState.Pressed, VectorTranslate(1.628205f, 2.51282f))));
            ScriptAdd("00:00:00.0120000", x => x.OnMoved(new TouchLocation(6815744, TouchLocationState.Moved, VectorTranslate(1.628205f, 2.51282f))));
            ScriptAdd("00:00:00.1340000", x => x.OnReleased(new TouchLocation(6815744, TouchLocationState.Released, VectorTranslate(1.628205f, 2.51282f))));

            // Single tap that follows the column-1, row-2 selection.
            ScriptHighlightNext(0.4);
            ScriptAdd("00:00:00.0700000", x => x.OnPressed(new TouchLocation(6881280, TouchLocationState.Pressed, VectorTranslate(1.051282f, 2.038461f))));
            ScriptAdd("00:00:00.0130000", x => x.OnMoved(new TouchLocation(6881280, TouchLocationState.Moved, VectorTranslate(1.051282f, 2.038461f))));
            ScriptAdd("00:00:00.0760000", x => x.OnReleased(new TouchLocation(6881280, TouchLocationState.Released, VectorTranslate(1.051282f, 2.038461f))));

            // The final panel. When it finishes, FetchNext returns false and the proxy starts
            // passing every touch to NextHandler.
            ScriptMessage(
                "The puzzle is solved.\r\nIt's a mobile phone!",
                0.5);
        }

        /// <summary>
        /// Queues a plain wait; unlike the other helpers it passes no reference to this proxy.
        /// </summary>
        private void ScriptPause(double pauseSeconds) { _list.Add(new Pause(TimeSpan.FromSeconds(pauseSeconds))); }

        /// <summary>
        /// Shorthand so each recorded sample can pass raw x and y in cell units.
        /// </summary>
        private Vector2 VectorTranslate(float x, float y) { return Translate(new Vector2(x, y)); }
    }
}
