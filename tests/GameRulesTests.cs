using System.Linq;
using System.Threading.Tasks;
using Scrpts.Example;
using Scrpts.Game_Level;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using Xunit;

namespace Scrpts.Tests
{
    // The game's rules that need no scene.
    public class GameRulesTests : Play
    {
        /// <summary>
        /// Level 24 sits at index 23, the last of the 24 levels; a grid piece at x 7, y 4 is read
        /// back from Rows[4].Cells[7].
        /// </summary>
        [Fact]
        public async Task SaveData_ThenReadData_GivesBackThePiecesOfTheLastLevel()
        {
            GameLevelData[] levels = GameLevelHandler.ReadData();
            Place(levels[23], true, 7, 4, ObjectType.Laser, false, 90);
            Place(levels[23], false, 2, 1, ObjectType.Mirror, true, 45);
            levels.SaveData();

            // The blocking and async readers must both return the same saved pieces.
            foreach (GameLevelData[] read in new[] { GameLevelHandler.ReadData(), await GameLevelHandler.ReadDataAsync() })
            {
                CellData laser = read[23].gridData.Rows[4].Cells[7];
                Assert.Equal((ObjectType.Laser, false), (laser.ObjectType, laser.Editable));
                // Place always gives a laser Color.green, so green here means the colour was saved
                // and read back.
                Assert.Equal((new Vector2Int(7, 4), 90f, Color.green), (laser.LaserObject.Position, laser.LaserObject.Rotation.z, laser.LaserObject.LaserColor));
                CellData mirror = read[23].inventoryData.Rows[1].Cells[2];
                Assert.Equal((ObjectType.Mirror, true, new Vector2Int(2, 1), 45f), (mirror.ObjectType, mirror.Editable, mirror.MirrorObject.Position, mirror.MirrorObject.Rotation.z));
            }
        }

        [Fact]
        public void ReadData_WithNoDataFolder_GivesTwentyFourEmptyLevels()
        {
            GameLevelData[] levels = GameLevelHandler.ReadData();

            Assert.Equal(24, levels.Length);
            Assert.All(levels, level =>
            {
                // The grid has 21 rows of 21 cells and the inventory 4 rows of 6; checking the
                // last row of each also checks its width.
                Assert.Equal((21, 21, 4, 6), (level.gridData.Rows.Length, level.gridData.Rows[20].Cells.Length, level.inventoryData.Rows.Length, level.inventoryData.Rows[3].Cells.Length));
                Assert.All(level.gridData.Rows.Concat(level.inventoryData.Rows).SelectMany(r => r.Cells), cell => Assert.Equal(ObjectType.None, cell.ObjectType));
            });
        }

        [Fact]
        public void CanDropObject_TakesEachObjectTypeOnlyWhereItsPanelAllows()
        {
            var panel = new GameObject("Cell").AddComponent<PanelUIExtension>();
            // This order fixes the order of the letters that Takes returns.
            var objectTypes = new[] { PanelUIExtension.Type.GameGrid, PanelUIExtension.Type.Shop, PanelUIExtension.Type.Backpack, PanelUIExtension.Type.EditorSpawner, PanelUIExtension.Type.None };

            string Takes(PanelUIExtension.Type panelType)
            {
                // One panel serves every case because its type is set before each check.
                Scenes.Field(panel, "type").SetValue(panel, panelType);
                return string.Concat(objectTypes.Select(t => panel.CanDropObject(t) ? 'T' : 'F'));
            }

            // T means CanDropObject accepts that type, in the order GameGrid, Shop, Backpack,
            // EditorSpawner, None. A Shop panel takes only EditorSpawner, and None is never taken.
            Assert.Equal("TTTTF", Takes(PanelUIExtension.Type.GameGrid));
            Assert.Equal("FFFTF", Takes(PanelUIExtension.Type.Shop));
            Assert.Equal("TTTTF", Takes(PanelUIExtension.Type.Backpack));
            Assert.Equal("FFFFF", Takes(PanelUIExtension.Type.EditorSpawner));
        }

        [Fact]
        public void DigitValidator_KeepsADigitAndRefusesALetter()
        {
            var validator = new TMP_DigitValidator();
            string text = "1";
            int pos = 1;

            // Validate returns the character it keeps, or 0 to refuse one; only a kept character
            // changes text and pos.
            Assert.Equal('5', validator.Validate(ref text, ref pos, '5'));
            Assert.Equal((char)0, validator.Validate(ref text, ref pos, 'a'));
            Assert.Equal(("15", 2), (text, pos));
        }

        [Fact]
        public void PhoneNumberValidator_FormatsTenTypedDigits()
        {
            var validator = new TMP_PhoneNumberValidator();
            string text = "";
            int pos = 0;

            foreach (char digit in "1234567890")
            {
                validator.Validate(ref text, ref pos, digit);
            }

            // Ten digits come out as (123) 456-7890.
            Assert.Equal("(123) 456-7890", text);
        }

        [Fact]
        public void ChangePanel_ShowsOnePanelAtATimeAndWrapsRoundBothEnds()
        {
            var settings = new GameObject("Settings");
            // The object stays inactive until both roots are set, so GamePanels does not start up
            // before it has them.
            settings.SetActive(false);
            var gamePanels = settings.AddComponent<GamePanels>();
            GameObject[] roots = { new GameObject("Panels"), new GameObject("Titles") };
            foreach (GameObject root in roots)
            {
                for (int i = 0; i < 3; i++)
                {
                    new GameObject().transform.SetParent(root.transform);
                }
            }
            Scenes.Field(gamePanels, "SystemPanelRoot").SetValue(gamePanels, roots[0]);
            Scenes.Field(gamePanels, "RendererPanelRoot").SetValue(gamePanels, roots[1]);
            settings.SetActive(true);

            // Gives the index of the one active child under each root; Single throws if none or
            // several are shown.
            string Shown() => string.Join(" ", roots.Select(r => Enumerable.Range(0, 3).Single(i => r.transform.GetChild(i).gameObject.activeSelf)));

            // Going back from the first panel wraps round to the last, index 2, and panels and
            // titles move together.
            gamePanels.ChangePanel(-1);
            Assert.Equal("2 2", Shown());
            gamePanels.ChangePanel(1);
            Assert.Equal("0 0", Shown());
            gamePanels.ChangePanel(1);
            Assert.Equal("1 1", Shown());
        }
    }
}
