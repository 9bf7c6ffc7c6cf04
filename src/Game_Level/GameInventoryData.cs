/*
 * Serializable inventory layout of 4 rows, each a RowData built with 6, all allocated in the
 * constructor so no row starts null.
 */
using System;

namespace Scrpts.Game_Level
{
    [Serializable]
    public class GameInventoryData
    {
        public RowData[] Rows;

        public GameInventoryData()
        {
            Rows = new RowData[4];
            for (int i = 0; i < Rows.Length; i++)
            {
                Rows[i] = new RowData(6);
            }
        }
    }
}
