/*
 * Holds the state of one screen transition: its source and target screens, setters that push a
 * ScreenState onto each, a completion callback, start time, progress position, and flags for
 * disposing the source and for whether the target was added.
 */
using System;

namespace Picross.Screens
{
	public class TransitionScreenPair
	{
	    public GameScreen TransitionFrom;
        public GameScreen TransitionTo;

        public ScreenState TransitionFromScreenState
        {
            set { TransitionFrom.ScreenState = value; }
        }

        public ScreenState TransitionToScreenState
	    {
	        set { TransitionTo.ScreenState = value; }
	    }

        public TransitionManagementStateEnum TransitionManagementState;
        public bool TransitionDisposeFromWhenFinished;

        public Action OnCompleteCallback { get; set; }

        public TimeSpan TransitionStartTime;
        public float TransitionPosition;
        public bool TransitionScreenAdded;
	}
}
