/*
 * Runs a main action together with parallel actions as one action: Init, Update, Draw and Teardown
 * reach the main action first, then each parallel one in order.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using System.Collections.Generic;

namespace PicrossLib.DemoScript {
	class CompositeAction : IAction {
		private readonly IAction _mainAction;
		private readonly IAction[] _parallel;

		public CompositeAction (IAction mainAction, params IAction[] parallel) {
			_mainAction = mainAction;
			_parallel = parallel;
		}

		IEnumerable<IAction> All {
			get {
				yield return _mainAction;
				foreach (var a in _parallel) {
					yield return a;
				}
			}
		}
		/// <summary>
		/// Completion follows the main action only, so parallel actions may still be unfinished
		/// here.
		/// </summary>
		public bool Done { get { return _mainAction.Done; } }

		public void Update (TimeSpan time,  TimeSpan elapsed) {
			foreach (var a in All) {
				a.Update (time, elapsed);
			}
		}

		public void Draw (SpriteBatch spriteBatch) {
			foreach (var a in All) {
				a.Draw (spriteBatch);
			}
		}

		public void Init(TimeSpan time)
		{
			foreach (var a in All) {
				a.Init (time);
			}
		}

		public bool OnReleased (TouchLocation touch) {
			foreach (var a in _parallel) {
				a.OnReleased (touch);
			}
			// Parallel actions get the touch first, but their results are dropped; only the main
			// action's answer is returned.
			return _mainAction.OnReleased (touch);
		}

		public void Teardown() {
			foreach (var a in All) {
				a.Teardown();
			}
		}
	}
}
