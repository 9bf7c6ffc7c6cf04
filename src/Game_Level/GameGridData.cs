/*
 * Serializable grid of 21 rows, each a RowData built with 21, all allocated in the constructor so
 * no row starts null.
 */
using System;


namespace Scrpts.Game_Level
{
    [Serializable]
    public class GameGridData
    {
        public RowData[] Rows;

        public GameGridData()
        {
            Rows = new RowData[21];
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(21);
            }
        }
    }
}
