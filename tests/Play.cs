using System;
using System.IO;
using Scrpts.Example;
using Scrpts.Game_Level;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Scrpts.Tests
{
    // Each test plays in a new working folder (Data/ is written there) and ends the game after.
    // The engine's state is static, so tests run one at a time.
    public abstract class Play : IDisposable
    {
        protected Play()
        {
            // Each test gets an empty folder, so ReadData finds no Data/ and starts from 24 empty
            // levels.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            Scenes.Register();
        }

        /// <summary>
        /// Ending the game after each test keeps one test's scene out of the next.
        /// </summary>
        public void Dispose() => Application.Quit();

        // The example's commands, as the player types them; returns what `show` printed.
        protected static string Run(params string[] commands)
        {
            // Every command writes to the same writer, so the result holds all the `show` output
            // of the run in order.
            var screen = new StringWriter();
            foreach (string command in commands)
            {
                Commands.Run(command, screen);
            }
            return screen.ToString();
        }

        // A piece as the game saves it, at its cell's place on the example's screen.
        protected static CellData Place(GameLevelData level, bool onGrid, int x, int y, ObjectType type, bool editable, float angle = 0)
        {
            var position = new Vector2Int(x, y);
            // Grid cells are 40 apart and inventory cells 50, with y growing downward; grid x 7, y
            // 4 gives (1080, 880).
            Vector3 world = onGrid ? new Vector3(800 + 40 * x, 1040 - 40 * y, 0) : new Vector3(400 + 50 * x, 210 - 50 * y, 0);
            var rotation = new Vector3(0, 0, angle);
            // Rows are indexed by y and cells by x.
            CellData cell = (onGrid ? level.gridData.Rows : level.inventoryData.Rows)[y].Cells[x];
            cell.ObjectType = type;
            cell.Editable = editable;
            if (type == ObjectType.Laser)
            {
                cell.LaserObject = new LaserData { Position = position, WorldPosition = world, Rotation = rotation, LaserColor = Color.green };
            }
            else
            {
                cell.MirrorObject = new MirrorData { Position = position, WorldPosition = world, Rotation = rotation, MirrorType = MirrorType.Base };
            }
            return cell;
        }
    }
}
