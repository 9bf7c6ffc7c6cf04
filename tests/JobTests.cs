using System.IO;
using System.Linq;
using Scrpts.Example;
using Scrpts.Game_Level;
using Scrpts.UI;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Scrpts.Tests
{
    // Each job as the player plays it, through the example's scenes.
    public class JobTests : Play
    {
        /// <summary>
        /// In a fresh folder this starts from 24 empty levels. The levels are saved before the
        /// scene loads, so the scene reads them.
        /// </summary>
        private static void Save(System.Action<GameLevelData[]> place)
        {
            GameLevelData[] levels = GameLevelHandler.ReadData();
            place(levels);
            levels.SaveData();
        }

        [Fact]
        public void LevelSelect_StartsOnLevelOne_AndAClickLoadsAnotherLevel()
        {
            Save(levels =>
            {
                // levels[2] is level 3. A piece at x 3, y 4 shows as GridRows/4/3, because paths
                // give the row and then the cell.
                Place(levels[2], true, 3, 4, ObjectType.Laser, true);
                Place(levels[2], false, 0, 0, ObjectType.Mirror, true);
            });
            SceneManager.LoadScene(1);

            string screen = Run("frames 10", "show");
            Transform rows = Commands.Find("LevelRows");
            // Four rows of six buttons: button i is at row i / 6 and column i % 6, so level 14 (i
            // = 13) is at row 2, column 1.
            var titles = Enumerable.Range(0, 24).Select(i => rows.GetChild(i / 6).GetChild(i % 6).GetChild(0).GetComponent<TMP_Text>()).ToArray();
            Assert.Equal(Enumerable.Range(1, 24).Select(i => $"{i}"), titles.Select(t => t.text));
            // Only the starting level's title is white; the other 23 are green.
            Assert.Equal(new[] { Color.white }.Concat(Enumerable.Repeat(Color.green, 23)), titles.Select(t => t.color));
            Assert.Contains("level 1\n", screen);
            // Level 1 has no pieces, so no grid cells are shown.
            Assert.DoesNotContain("cell GridRows", screen);

            screen = Run("click LevelRows/0/2", "frames 10", "show");
            Assert.Contains("level 3\n", screen);
            Assert.Contains("cell GridRows/4/3 Laser 0 True", screen);
            Assert.Contains("cell InventoryRows/0/0 Mirror 0 True", screen);

            // Loading the scene again must leave 24 handlers on OnInitRenderer, not 48, so the
            // unloaded scene's buttons no longer listen.
            SceneManager.LoadScene(1);
            Run("frames 10");
            Assert.Equal(24, LevelButtonSystem.OnInitRenderer.GetInvocationList().Length);
        }

        [Fact]
        public void DragAndDrop_MovesPiecesBetweenCellsShopAndSpawner()
        {
            Save(levels =>
            {
                Place(levels[0], true, 1, 1, ObjectType.Laser, false);
                Place(levels[0], true, 0, 0, ObjectType.Laser, true);
                Place(levels[0], false, 0, 0, ObjectType.Mirror, true);
            });
            SceneManager.LoadScene(1);

            // The shop keeps its laser after giving one out. The fixed laser at 1/1 does not move
            // when dragged.
            string screen = Run("frames 10", "drag InventoryRows/0/0 GridRows/3/3", "drag ShopRows/0/0 GridRows/4/4", "drag GridRows/1/1 GridRows/2/2", "frames 2", "show");
            Assert.Contains("cell GridRows/3/3 Mirror 0 True", screen);
            Assert.DoesNotContain("cell InventoryRows", screen);
            Assert.Contains("cell GridRows/4/4 Laser 0 True", screen);
            Assert.Contains("cell ShopRows/0/0 Laser 0 True", screen);
            Assert.Contains("cell GridRows/1/1 Laser 0 False", screen);
            Assert.DoesNotContain("cell GridRows/2/2", screen);

            // A grid piece dropped on the shop stays on the grid and is still in the level data.
            screen = Run("drag GridRows/4/4 ShopRows/0/0", "frames 2", "show");
            Assert.Contains("cell GridRows/4/4 Laser 0 True", screen);
            Assert.Equal(ObjectType.Laser, Object.FindObjectsOfType<GameLevel>().Single().GameLevelDatas[0].gridData.Rows[4].Cells[4].ObjectType);

            Object.Destroy(Commands.Find("ShopRows/0/1").GetChild(0).gameObject);
            // One frame first, so the destroyed shop piece is gone before the drop onto its empty
            // cell.
            screen = Run("frames 1", "drag GridRows/4/4 ShopRows/0/1", "frames 2", "show");
            Assert.Contains("cell GridRows/4/4 Laser 0 True", screen);

            screen = Run("drag GridRows/4/4 GridRows/0/0", "frames 2", "show");
            Assert.Single(screen.Split('\n'), line => line.StartsWith("cell GridRows/0/0 "));
            // Dropping onto the occupied 0/0 neither loses nor doubles a piece: the four grid
            // cells and one shop cell remain.
            Assert.Equal(5, screen.Split('\n').Count(line => line.StartsWith("cell ")));

            // Scene 2 is the level editor. A piece dragged from its spawner lands fixed.
            screen = Run("load 2", "frames 10", "drag SpawnerRows/0/0 GridRows/5/5", "drag GridRows/3/3 SpawnerRows/0/0", "frames 2", "show");
            Assert.Contains("cell GridRows/5/5 Laser 0 False", screen);
            Assert.Contains("cell GridRows/3/3 Mirror 0 True", screen);
            Assert.DoesNotContain("cell SpawnerRows/0/0", screen);
        }

        [Fact]
        public void Placement_IsRecordedInTheLevel_SavedAtTheEnd_AndLoadedAgain()
        {
            SceneManager.LoadScene(1);
            // Paths give the row and then the cell, so GridRows/6/7 is Rows[6].Cells[7] in the
            // level data.
            Run("frames 10", "drag ShopRows/0/0 GridRows/2/3", "drag ShopRows/0/1 InventoryRows/1/2", "drag GridRows/2/3 GridRows/6/7", "frames 2");

            GameLevelData level = Object.FindObjectsOfType<GameLevel>().Single().GameLevelDatas[0];
            Assert.Equal(ObjectType.None, level.gridData.Rows[3].Cells[2].ObjectType);
            Assert.Equal(ObjectType.Laser, level.gridData.Rows[6].Cells[7].ObjectType);
            Assert.Equal(ObjectType.Mirror, level.inventoryData.Rows[1].Cells[2].ObjectType);

            Run("quit");
            // Quitting writes one grid file and one inventory file per level index; level 1 is
            // index 0.
            Assert.True(File.Exists("Data/Grid/GridLevelData_0.json") && File.Exists("Data/Inventory/InventoryLevelData_0.json"));

            SceneManager.LoadScene(1);
            string screen = Run("frames 10", "show");
            Assert.Contains("cell GridRows/6/7 Laser 0 True", screen);
            Assert.Contains("cell InventoryRows/1/2 Mirror 0 True", screen);
        }

        [Fact]
        public void Beams_ReflectOffMirrors_StopAtLaserBodies_AndFollowEachDrop()
        {
            SceneManager.LoadScene(1);

            string screen = Run("frames 10", "drag ShopRows/0/0 GridRows/5/2", "frames 5", "show");
            // With nothing in its path, the beam runs straight across the grid.
            Assert.Contains("beam GridRows/5/2 (-0.80, 3.00) (11.20, 3.00)\n", screen);

            screen = Run("drag ShopRows/0/1 GridRows/5/6", "frames 5", "show");
            // A mirror in the same row turns the beam back toward the laser, and it ends at the
            // laser's body.
            Assert.Contains("beam GridRows/5/2 (-0.80, 3.00) (0.80, 3.00) (-0.65, 3.00)\n", screen);

            // Each click turns the last piece picked up, here the mirror, by 5 degrees; 9 clicks
            // make 45, which sends the beam up.
            screen = Run(Enumerable.Repeat("click RotateRight", 9).Append("frames 5").Append("show").ToArray());
            Assert.Contains("beam GridRows/5/2 (-0.80, 3.00) (0.80, 3.00) (0.80, 13.40)\n", screen);

            // A laser body on the reflected path cuts the beam short.
            screen = Run("drag ShopRows/0/0 GridRows/1/6", "frames 5", "show");
            Assert.Contains("beam GridRows/5/2 (-0.80, 3.00) (0.80, 3.00) (0.80, 4.45)\n", screen);
        }

        [Fact]
        public void Rotation_TurnsTheLastPiecePickedUp_ButNotAFixedOne()
        {
            Save(levels => Place(levels[0], true, 8, 8, ObjectType.Laser, false));
            SceneManager.LoadScene(1);

            // Three turns right and one left leave a net 2 steps of 5, which is 10 degrees, and
            // the beam tilts to match.
            string screen = Run("frames 10", "drag ShopRows/0/0 GridRows/5/2", "click RotateRight", "click RotateRight", "click RotateRight", "click RotateLeft", "frames 5", "show");
            Assert.Contains("rotation 10\n", screen);
            Assert.Contains("cell GridRows/5/2 Laser 10 True", screen);
            Assert.Contains("beam GridRows/5/2 (-0.80, 3.00) (11.02, 5.08)\n", screen);

            // The drag on the fixed laser does not move it, and the next turn leaves it at 0.
            screen = Run("drag GridRows/8/8 GridRows/9/9", "click RotateRight", "frames 5", "show");
            Assert.Contains("rotation 0\n", screen);
            Assert.Contains("cell GridRows/8/8 Laser 0 False", screen);
        }

        [Fact]
        public void Leave_ReturnsToTheMenu_AndSavesTheLevels()
        {
            SceneManager.LoadScene(1);

            string screen = Run("frames 10", "drag ShopRows/0/1 GridRows/7/7", "click Leave", "frames 2", "show");

            Assert.StartsWith("scene 0\n", screen);
            // The mirror dropped at 7/7 must be in level index 0 once the menu is reached.
            Assert.Equal(ObjectType.Mirror, GameLevelHandler.ReadData()[0].gridData.Rows[7].Cells[7].ObjectType);
        }

        [Fact]
        public void Sprites_TheSelectedTileSetsEveryImageOfItsKind_HereAndInTheNextScene()
        {
            SceneManager.LoadScene(0);

            string screen = Run("frames 2", "show");
            // The first panel is FieldsTiles, and each tile set starts on tile 0.
            Assert.Contains("panel FieldsTiles\ntiles FieldsTiles 0\ntiles GameBackgroundTiles 0\n", screen);
            Assert.Contains("image MenuBackground menu-a x1", screen);

            screen = Run("click NextPanel", "click GameBackgroundTiles/1", "click NextPanel", "click MenuBackgroundTiles/1", "frames 60", "show");
            Assert.Contains("tiles GameBackgroundTiles 1\npanel MenuBackgroundTiles\ntiles MenuBackgroundTiles 1\n", screen);
            Assert.Contains("image MenuBackground menu-b x1", screen);

            // Three steps back from MenuBackgroundTiles wrap past the first panel round to
            // GridBackgroundTiles.
            screen = Run("click PreviousPanel", "click PreviousPanel", "click PreviousPanel", "show");
            Assert.Contains("panel GridBackgroundTiles", screen);

            // Choices made in the menu carry into the game scene. The field tiles were not
            // changed, so they stay on field-a.
            screen = Run("load 1", "frames 61", "show");
            Assert.Contains("image GameBackground game-b x1", screen);
            Assert.Contains("image Fields field-a x467", screen);
        }

        [Fact]
        public void MenuAnimation_GrowsToTheStar_TurnsItFourTimes_ThenStartsAgain()
        {
            SceneManager.LoadScene(0);

            string screen = Run("frames 230", "show");
            Assert.Contains("menu (-6.00, -3.00) (-2.00, 2.00) (2.00, -2.00) (5.96, 1.96) star 70.0\n", screen);

            screen = Run("frames 700", "show");
            // After 700 more frames the path is back to a single segment, with the star at 30.
            Assert.Matches(@"menu \(-6\.00, -3\.00\) \([-.\d]+, [-.\d]+\) star 30\.0\n", screen);
        }

        [Fact]
        public void LevelEditor_SavesGridPiecesFixed_AndInventoryPiecesForThePlayer()
        {
            SceneManager.LoadScene(2);

            string screen = Run("frames 10", "show");
            // The editor's spawner offers two lasers and two mirrors, all fixed.
            Assert.Contains("cell SpawnerRows/0/0 Laser 0 False\ncell SpawnerRows/0/1 Laser 0 False\ncell SpawnerRows/0/2 Mirror 0 False\ncell SpawnerRows/0/3 Mirror 0 False\n", screen);
            // Pieces placed on the editor's grid are saved fixed; pieces placed in its inventory
            // stay movable for the player.
            Run("drag SpawnerRows/0/0 GridRows/3/3", "drag SpawnerRows/0/2 InventoryRows/0/0", "quit");

            SceneManager.LoadScene(1);
            screen = Run("frames 10", "drag GridRows/3/3 GridRows/4/4", "drag InventoryRows/0/0 GridRows/6/6", "frames 2", "show");
            Assert.Contains("cell GridRows/3/3 Laser 0 False", screen);
            Assert.Contains("cell GridRows/6/6 Mirror 0 True", screen);
            Assert.DoesNotContain("cell GridRows/4/4", screen);
        }
    }
}
