/*
 * A mutable holder through which the pieces of one puzzle session, from the field and undo queue
 * to the view and resources, reach each other. It holds no logic and checks nothing it is given.
 */
using Picross;
using Picross.Screens;
using PicrossLib;
using PicrossLib.Selection;

namespace PicrossLib
{
	public class GameContext
	{
		public string LevelId  {get;set;}
		public UndoQueue UndoQueue{get;set;}
		public ButtonsHandler ButtonsHandler {get;set;}
		public CellAnimationHandler CellAnimationHandler {get;set;}
		public GameField GameField {get;set;}
		public IGameScreen View{get;set;}
		public BoardCommandFactory BoardCommandFactory {get;set;}
		public PlayScreen Helper {get;set;}
		public GameResources Resources{get;set;}

	}
}
