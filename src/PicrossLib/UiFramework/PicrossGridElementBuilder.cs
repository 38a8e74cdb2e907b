namespace PicrossLib.UiFramework
{
    /// <summary>
    /// Keeps the board's look in step with the game field.
    /// </summary>
    public static class PicrossGridElementBuilder
    {
        /// <summary>
        /// Copies every cell and takes over the field's hint states.
        /// </summary>
        public static void UpdateCellAndHintStatesFromField(PicrossGridElement grid, GameField field)
        {
            for (var x = 0; x < field.Field.SizeX; x++)
            {
                for (var y = 0; y < field.Field.SizeY; y++)
                {
                    grid.SetCellState(x, y, field.UserField[x, y]);
                }
            }
            grid.SetColHintsStates(field.ColHintsState);
            grid.SetRowHintsStates(field.RowHintsState);
        }
    }
}
