/*
 * Drives the game from lines of text and prints its state as text. Run picks a command by the
 * first word, and errors such as a bad number or a missing object leave Run as exceptions. Objects
 * are named by paths that Find resolves and Path writes, so a cell printed by show can be named in
 * a later drag. Show reads the game's fields by name through Get and prints one line per item,
 * each starting with its kind.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Scrpts.Example
{
    // The player's clicks and drags as typed commands, and what the screen shows.
    public static class Commands
    {
        // Runs one command; false once the game has ended.
        public static bool Run(string line, TextWriter screen)
        {
            // Empty entries are dropped so doubled spaces don't shift the arguments; a blank line
            // gives no words, FirstOrDefault returns null and the case null branch does nothing.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "frames":
                    Application.RunFrames(int.Parse(words[1]));
                    break;
                case "click":
                    // Invokes the click listeners directly, with no pointer events and no frame
                    // run; GetComponent gives null when the object has no Button, so onClick then
                    // throws.
                    Find(words[1]).GetComponent<Button>().onClick.Invoke();
                    break;
                case "drag":
                    Drag(Find(words[1]), Find(words[2]));
                    break;
                case "load":
                    SceneManager.LoadScene(int.Parse(words[1]));
                    break;
                case "show":
                    Show(screen);
                    break;
                case "quit":
                    Application.Quit();
                    return false;
                case null:
                    break;
                default:
                    screen.WriteLine($"unknown command: {line}");
                    break;
            }
            return true;
        }

        // PATH: the name of an active object, then child indexes.
        public static Transform Find(string path)
        {
            // For example "Board/2/0" takes the first active object named Board, then its third
            // child, then that child's first child; a name holding '/' cannot be reached.
            string[] parts = path.Split('/');
            Transform found = GameObject.Find(parts[0]).transform;
            foreach (string index in parts.Skip(1))
            {
                found = found.GetChild(int.Parse(index));
            }
            return found;
        }

        // Press on the object in FROM, move the pointer to TO, release: as Unity's event system calls the handlers.
        private static void Drag(Transform from, Transform to)
        {
            // The dragged piece is the first child of FROM with a pointer-down handler; First
            // throws when there is none.
            GameObject target = Enumerable.Range(0, from.childCount).Select(i => from.GetChild(i).gameObject)
                .First(g => g.GetComponent<IPointerDownHandler>() != null);
            // One event object is passed to the press, drag and release calls, so all three
            // handlers share it.
            var eventData = new PointerEventData();
            Input.mousePosition = from.position;
            target.GetComponent<IPointerDownHandler>().OnPointerDown(eventData);
            Application.RunFrames(1);
            Input.mousePosition = to.position;
            target.GetComponent<IDragHandler>().OnDrag(eventData);
            Application.RunFrames(1);
            target.GetComponent<IPointerUpHandler>().OnPointerUp(eventData);
        }

        private static T Get<T>(object target, string field) => (T)Scenes.Field(target, field).GetValue(target);

        /// <summary>
        /// Rebuilds the path that Find takes for a cell two levels below a named object: a cell at
        /// sibling index 3 in the container at index 1 under Board gives "Board/1/3".
        /// </summary>
        private static string Path(Transform cell) => $"{cell.parent.parent.name}/{cell.parent.GetSiblingIndex()}/{cell.GetSiblingIndex()}";

        private static string Points(LineRenderer line)
        {
            // InvariantCulture keeps a decimal point whatever the locale, and z is dropped:
            // positions (1.5, -2, 0) and (3, 0, 0) print "(1.50, -2.00) (3.00, 0.00)".
            return string.Join(" ", Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i))
                .Select(p => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", p.x, p.y)));
        }

        private static void Show(TextWriter screen)
        {
            screen.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex}");
            foreach (LevelButtonRenderer button in Object.FindObjectsOfType<LevelButtonRenderer>())
            {
                var title = Get<TMP_Text>(button, "buttonLevelTitleText");
                if (title.color == Color.white)
                {
                    screen.WriteLine($"level {title.text}");
                }
            }
            foreach (GameOptions options in Object.FindObjectsOfType<GameOptions>())
            {
                screen.WriteLine($"rotation {Get<Button>(options, "RotationButton").transform.GetChild(0).GetComponent<TMP_Text>().text}");
            }
            foreach (GamePanels panels in Object.FindObjectsOfType<GamePanels>())
            {
                Transform root = Get<GameObject>(panels, "SystemPanelRoot").transform;
                for (int i = 0; i < root.childCount; i++)
                {
                    Transform container = root.GetChild(i);
                    // The panel line is written only for active containers, but the tiles line for
                    // every container: with enabled images on children 0 and 2 it reads "tiles
                    // Name 0 2".
                    if (container.gameObject.activeSelf)
                    {
                        screen.WriteLine($"panel {container.name}");
                    }
                    var enabled = Enumerable.Range(0, container.childCount).Where(t => container.GetChild(t).GetComponent<Image>().enabled);
                    screen.WriteLine($"tiles {container.name} {string.Join(" ", enabled)}");
                }
            }
            foreach (PanelUIExtension cell in Object.FindObjectsOfType<PanelUIExtension>())
            {
                for (int i = 0; i < cell.transform.childCount; i++)
                {
                    if (cell.transform.GetChild(i).TryGetComponent(out ObjectUIExtension piece))
                    {
                        string kind = piece.GetComponent<LaserRenderer>() != null ? "Laser" : "Mirror";
                        // The z angle is rounded to a whole degree, so 89.99 prints 90.
                        screen.WriteLine($"cell {Path(cell.transform)} {kind} {Mathf.RoundToInt(piece.transform.eulerAngles.z)} {piece.EditableObject}");
                    }
                }
            }
            foreach (LaserSystem laser in Object.FindObjectsOfType<LaserSystem>())
            {
                var line = laser.GetComponent<LineRenderer>();
                if (line.positionCount > 0 && laser.transform.parent.parent.GetComponent<PanelUIExtension>() != null)
                {
                    screen.WriteLine($"beam {Path(laser.transform.parent.parent)} {Points(line)}");
                }
            }
            foreach (var images in Object.FindObjectsOfType<ImageExtension>().GroupBy(image =>
            {
                // The Image sprite comes first, the SpriteRenderer sprite second, "none" when
                // there is neither; items with equal type and sprite name share one line with
                // their count, as in "x3".
                Sprite sprite = image.GetComponent<Image>()?.sprite ?? image.GetComponent<SpriteRenderer>()?.sprite;
                return $"{Get<ImageType>(image, "type")} {sprite?.name ?? "none"}";
            }))
            {
                screen.WriteLine($"image {images.Key} x{images.Count()}");
            }
            foreach (MenuAnimation menu in Object.FindObjectsOfType<MenuAnimation>())
            {
                float star = Get<Transform>(menu, "star").eulerAngles.z;
                screen.WriteLine(string.Format(CultureInfo.InvariantCulture, "menu {0} star {1:F1}", Points(Get<Transform>(menu, "laserTransform").GetComponent<LineRenderer>()), star));
            }
        }
    }
}
