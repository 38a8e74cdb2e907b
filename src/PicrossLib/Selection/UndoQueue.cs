/*
 * Keeps applied board commands as a stack: Add applies a command and pushes it, and UndoLast pops
 * and undoes the newest. GetMemento and AddSilent save and restore the list in order.
 */
using System.Collections.Generic;
using System.Linq;

namespace PicrossLib.Selection
{
    public class UndoQueue
    {
        private readonly GameContext _ctx;
        private readonly List<BoardCommand> _commands = new List<BoardCommand>();

        public UndoQueue(GameContext ctx)
        {
            _ctx = ctx;
        }

        public void UndoLast()
        {
            if (!_commands.Any())
                return;
            var popped = _commands[_commands.Count - 1];
            _commands.RemoveAt(_commands.Count-1);
            popped.Undo(_ctx);
        }

	    public void Add(BoardCommand cmd)
        {
            _commands.Add(cmd);
            cmd.Apply(_ctx);
        }


		public BoardCommandMemento[] GetMemento()
	    {
			return _commands.Select(q => q.GetMemento()).ToArray();
	    }

	    public void AddSilent(IEnumerable<BoardCommandMemento> boardCommands)
	    {
		    // Restored commands are appended without Apply, so the board must already be in the
		    // state they produced.
		    _commands.AddRange(boardCommands.Select(q => BoardCommand.RestoreFromMemento(q)));

	    }
    }
}
