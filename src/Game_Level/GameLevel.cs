/*
 * Keeps every level's layout in memory, rebuilds the game grid and inventory UI from the selected
 * level, and stores the layouts as JSON files. On Awake, GameLevel loads all levels through
 * GameLevelHandler.ReadData and subscribes to UpdateLevel and to the save and remove events of
 * LaserSystem and MirrorSystem. Those events rewrite single cells of the current level as objects
 * are placed or removed. Invoking UpdateLevel with an index destroys the objects in both UI grids
 * and instantiates prefabs from that level's cells. OnDestroy writes the whole array back with
 * SaveData and removes every handler. GameLevelHandler keeps grid and inventory data in separate
 * folders, with one file per level index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Scrpts.Game_Level
{
    public class GameLevel : MonoBehaviour
    {
        #region Hooks
        
        /// <summary>
        /// Static, so it is shared by every instance and outlives the scene. The handler added in
        /// Awake has to be removed in OnDestroy, or the delegate keeps pointing at a destroyed
        /// component.
        /// </summary>
        public static Action<int> UpdateLevel;
        
        #endregion
        
        #region Component Properties

        /// <summary>
        /// The GridContainer transform of this controller holds rows, and each row holds cells. A
        /// cell is reached as GetChild(Position.y).GetChild(Position.x), so the row and cell child
        /// order must match the stored coordinates.
        /// </summary>
        [Header("UI Properties")]
        [SerializeField]
        private GameGridControler GridContainer;
        
        [SerializeField]
        private GameGridControler InventoryContainer;

        /// <summary>
        /// Index into GameLevelDatas used by every load, clear and update below. ReadData builds 24
        /// entries, so it must stay within 0..23.
        /// </summary>
        [Header("Properties")]
        public int GameLevelIndex = 0;
        
        /// <summary>
        /// When no entry matches a colour or mirror type, the first entry of the matching list is
        /// used instead, so each list needs at least one prefab.
        /// </summary>
        [Header("Prefabs To Load")]
        [SerializeField]
        private ObjectsPrefabs Prefabs;

        /// <summary>
        /// Replaced in Awake by the data read from disk, so inspector values are overwritten. The
        /// event handlers edit it in place, and OnDestroy saves it.
        /// </summary>
        [Header("Debug (Readonly)")]
        public GameLevelData[] GameLevelDatas;
        
        #endregion
        
        #region Unity Callbacks

        private void Awake()
        {
            // Read before subscribing, so no handler can run against an unset array.
            GameLevelDatas = GameLevelHandler.ReadData();

            UpdateLevel += OnUpdateIndex;
            // The save events carry cell position, world pose, colour or mirror type, the editable
            // flag and two flags choosing grid, inventory or both. The remove events carry only
            // the position and those two flags.
            LaserSystem.SaveData += UpdateLaserData;
            MirrorSystem.SaveData += UpdateMirrorData;
            LaserSystem.RemoveData += ClearAt;
            MirrorSystem.RemoveData += ClearAt;
        }

        private void OnDestroy()
        {
            // Saving is synchronous, so destruction waits for two files per level (48 for the 24
            // read levels) to be written.
            GameLevelHandler.SaveData(GameLevelDatas);
            
            LaserSystem.RemoveData -= ClearAt;
            MirrorSystem.RemoveData -= ClearAt;
            LaserSystem.SaveData -= UpdateLaserData;
            MirrorSystem.SaveData -= UpdateMirrorData;
            UpdateLevel -= OnUpdateIndex;
        }

        /// <summary>
        /// Waits for two end-of-frame points before selecting the first level button, so the
        /// selection happens only after two frames have been laid out.
        /// </summary>
        private IEnumerator Start()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            
            LevelButtonRenderer.SelectButton.Invoke(0);
        }
        
        #endregion

        /// <summary>
        /// The index is set before the updates because UpdateGrid and UpdateInventory read
        /// GameLevelDatas[GameLevelIndex]. Clearing comes before each update so the objects of the
        /// previous level are removed.
        /// </summary>
        private void OnUpdateIndex(int index)
        {
            Debug.Log("OnUpdateIndex");
            GameLevelIndex = index;

            ClearGameGrid();
            UpdateGrid();
            
            ClearInventoryGrid();
            UpdateInventory();
        }

        /// <summary>
        /// Walks rows, then cells, then each cell's children. Unity's Destroy is deferred to the
        /// end of the frame, so childCount does not shrink while looping and every child is
        /// visited. The old objects still exist while UpdateGrid instantiates the new ones in the
        /// same call.
        /// </summary>
        private void ClearGameGrid()
        {
            Debug.Log("ClearGameGrid");
            Debug.Log($"rows count - {GridContainer.GridContainer.childCount}");
            for (int x = 0; x < GridContainer.GridContainer.childCount; x++)
            {
                Transform row = GridContainer.GridContainer.GetChild(x);
                Debug.Log($"cells count - {row.childCount}");
                for (int y = 0; y < row.childCount; y++)
                {
                    Transform cell = row.GetChild(y);
                    for (int i = 0; i < cell.childCount; i++)
                    {
                        Destroy(cell.GetChild(i).gameObject);
                        Debug.Log($"Destroyed object index [x-{x}, y-{y}]");
                    }
                }
            }
        }
        
        /// <summary>
        /// Placement uses the coordinates stored in each LaserData or MirrorData, not the loop
        /// indices. For example, Position (3,1) parents the object to row child 1, cell child 3.
        /// Cells whose ObjectType is neither Laser nor Mirror are skipped.
        /// </summary>
        private void UpdateGrid()
        {
            Debug.Log("UpdateGrid");
            GameGridData grid = GameLevelDatas[GameLevelIndex].gridData;

            for (int i = 0; i < grid.Rows.Length; i++)
            {
                RowData row = grid.Rows[i];
                for (int x = 0; x < row.Cells.Length; x++)
                {
                    CellData cell = row.Cells[x];
                    switch (cell.ObjectType)
                    {
                        case ObjectType.Laser:
                            var laserData = cell.LaserObject;
                            Debug.Log($"Load New Data [Laser], [{laserData.Position}, {laserData.WorldPosition}, {laserData.Rotation}, {laserData.LaserColor.ToString()}, {cell.Editable}]");
                            // Matches on exact Color equality. A colour with no matching prefab
                            // falls back to LaserPrefabs[0].
                            var laserPrefab = Prefabs.LaserPrefabs.FirstOrDefault(laser => laser.LaserColor == laserData.LaserColor);
                            if (laserPrefab==null)
                            {
                                laserPrefab = Prefabs.LaserPrefabs[0];
                            }
                            // This Instantiate overload takes a world-space position, so
                            // WorldPosition is used as is under the cell parent. The stored
                            // Rotation is Euler angles in degrees.
                            var laserObject = Instantiate(laserPrefab.Prefab, laserData.WorldPosition, Quaternion.Euler(laserData.Rotation), GridContainer.GridContainer.GetChild(laserData.Position.y).GetChild(laserData.Position.x)).GetComponent<ObjectUIExtension>();
                            // Setup runs as a coroutine because it has to let frames pass between
                            // steps.
                            StartCoroutine(InitGridProperties(laserObject, cell.Editable));
                            break;
                        case ObjectType.Mirror:
                            var mirrorData = cell.MirrorObject;
                            Debug.Log($"Load New Data [Mirror], [{mirrorData.Position}, {mirrorData.WorldPosition}, {mirrorData.Rotation}, {mirrorData.MirrorType.ToString()}, {cell.Editable}]");
                            var mirrorPrefab = Prefabs.MirrorPrefabs.FirstOrDefault(mirror => mirror.MirrorType == mirrorData.MirrorType);
                            if (mirrorPrefab==null)
                            {
                                mirrorPrefab = Prefabs.MirrorPrefabs[0];
                            }
                            var mirrorObject = Instantiate(mirrorPrefab.Prefab, mirrorData.WorldPosition, Quaternion.Euler(mirrorData.Rotation), GridContainer.GridContainer.GetChild(mirrorData.Position.y).GetChild(mirrorData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(mirrorObject, cell.Editable));
                            break;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Tags the object as a game-grid object, then waits a frame. It then replays pointer down,
        /// drag and pointer up with null event data, so those handlers must accept null. The
        /// editable flag is assigned only a frame after that replay. A further frame later,
        /// OnDropDown runs on whichever of LaserRenderer or MirrorRenderer is attached.
        /// UpdateInventory uses this same routine, so inventory objects also get the GameGrid type.
        /// </summary>
        private IEnumerator InitGridProperties(ObjectUIExtension objectUIExtension, bool editableObject)
        {
            objectUIExtension.type = PanelUIExtension.Type.GameGrid;
            yield return new WaitForEndOfFrame();
            objectUIExtension.OnPointerDown(null);
            objectUIExtension.OnDrag(null);
            objectUIExtension.OnPointerUp(null);
            yield return new WaitForEndOfFrame();
            objectUIExtension.EditableObject = editableObject;
            yield return new WaitForEndOfFrame();
            if (objectUIExtension.TryGetComponent(out LaserRenderer laserRenderer))
            {
                laserRenderer.OnDropDown();
            }
            if (objectUIExtension.TryGetComponent(out MirrorRenderer mirrorRenderer))
            {
                mirrorRenderer.OnDropDown();
            }
        }

        /// <summary>
        /// Same walk as ClearGameGrid over the inventory container, without logging. Destruction is
        /// likewise deferred to the end of the frame.
        /// </summary>
        private void ClearInventoryGrid()
        {
            for (int x = 0; x < InventoryContainer.GridContainer.childCount; x++)
            {
                Transform row = InventoryContainer.GridContainer.GetChild(x);
                for (int y = 0; y < row.childCount; y++)
                {
                    Transform cell = row.GetChild(y);
                    for (int i = 0; i < cell.childCount; i++)
                    {
                        Destroy(cell.GetChild(i).gameObject);
                    }
                }
            }
        }
        
        /// <summary>
        /// Same as UpdateGrid, but reads inventoryData and parents the new objects under
        /// InventoryContainer cells, addressed by Position.y row and Position.x cell.
        /// </summary>
        private void UpdateInventory()
        {
            GameInventoryData inventory = GameLevelDatas[GameLevelIndex].inventoryData;

            for (int i = 0; i < inventory.Rows.Length; i++)
            {
                RowData row = inventory.Rows[i];
                for (int x = 0; x < row.Cells.Length; x++)
                {
                    CellData cell = row.Cells[x];
                    switch (cell.ObjectType)
                    {
                        case ObjectType.Laser:
                            var laserData = cell.LaserObject;
                            Debug.Log($"Load New Data [Laser], [{laserData.Position}, {laserData.WorldPosition}, {laserData.Rotation}, {laserData.LaserColor.ToString()}, {cell.Editable}]");
                            var laserPrefab = Prefabs.LaserPrefabs.FirstOrDefault(laser => laser.LaserColor == laserData.LaserColor);
                            if (laserPrefab==null)
                            {
                                laserPrefab = Prefabs.LaserPrefabs[0];
                            }
                            var laserObject = Instantiate(laserPrefab.Prefab, laserData.WorldPosition, Quaternion.Euler(laserData.Rotation), InventoryContainer.GridContainer.GetChild(laserData.Position.y).GetChild(laserData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(laserObject, cell.Editable));
                            break;
                        case ObjectType.Mirror:
                            var mirrorData = cell.MirrorObject;
                            Debug.Log($"Load New Data [Mirror], [{mirrorData.Position}, {mirrorData.WorldPosition}, {mirrorData.Rotation}, {mirrorData.MirrorType.ToString()}, {cell.Editable}]");
                            var mirrorPrefab = Prefabs.MirrorPrefabs.FirstOrDefault(mirror => mirror.MirrorType == mirrorData.MirrorType);
                            if (mirrorPrefab==null)
                            {
                                mirrorPrefab = Prefabs.MirrorPrefabs[0];
                            }
                            var mirrorObject = Instantiate(mirrorPrefab.Prefab, mirrorData.WorldPosition, Quaternion.Euler(mirrorData.Rotation), InventoryContainer.GridContainer.GetChild(mirrorData.Position.y).GetChild(mirrorData.Position.x)).GetComponent<ObjectUIExtension>();
                            StartCoroutine(InitGridProperties(mirrorObject, cell.Editable));
                            break;
                    }
                }
            }
        }

        #region Change Data

        /// <summary>
        /// The two flags are independent. Both true clears the same coordinates in grid and
        /// inventory, and both false changes nothing.
        /// </summary>
        private void ClearAt(Vector2Int Position, bool IsOnGrid, bool IsOnInventory)
        {
            Debug.Log($"{Position} Sync Object Position (Remove Data)");
            if (IsOnGrid)
            {
                ClearAtGrid(Position);
            }
            if (IsOnInventory)
            {
                ClearAtInventory(Position);
            }
        }
        
        /// <summary>
        /// Rows are indexed by y and cells by x. A position outside the level's arrays throws
        /// IndexOutOfRangeException. The emptied cell is skipped by UpdateGrid on the next load.
        /// </summary>
        private void ClearAtGrid(Vector2Int Position)
        {
            var cell = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];
            cell.ObjectType = ObjectType.None;
            cell.MirrorObject = null;
            cell.LaserObject = null;
            cell.Editable = false;
        }

        private void ClearAtInventory(Vector2Int Position)
        {
            var cell = GameLevelDatas[GameLevelIndex].inventoryData.Rows[Position.y].Cells[Position.x];
            cell.ObjectType = ObjectType.None;
            cell.MirrorObject = null;
            cell.LaserObject = null;
            cell.Editable = false;
        }
        
        /// <summary>
        /// The inventory branch always stores Editable as true, whatever value arrived. Only the
        /// grid branch keeps the caller's flag.
        /// </summary>
        private void UpdateLaserData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Color LaserColor, bool Editable, bool IsOnGrd, bool IsOnInventory)
        {
            Debug.Log($"{Position} Sync Laser Position");

            if (IsOnGrd)
            {
                UpdateLaserDataGrid(Position, WorldPosition, Rotation, LaserColor, Editable);
            }

            if (IsOnInventory)
            {
                UpdateLaserDataInventory(Position, WorldPosition, Rotation, LaserColor, true);
            }
        }
        
        /// <summary>
        /// Only LaserObject is replaced. A stale MirrorObject is left in place, but UpdateGrid
        /// reads only the object that matches ObjectType.
        /// </summary>
        private void UpdateLaserDataGrid(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Color LaserColor, bool Editable)
        {
            Debug.Log($"{Position} Sync Laser Position Grid");
            var cell = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];
            cell.ObjectType = ObjectType.Laser;
            cell.Editable = Editable;
            cell.LaserObject = new LaserData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                LaserColor = LaserColor
            };
        }

        private void UpdateLaserDataInventory(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, Color LaserColor, bool Editable)
        {
            Debug.Log($"{Position} Sync Laser Position Inventory");
            var cell = GameLevelDatas[GameLevelIndex].inventoryData.Rows[Position.y].Cells[Position.x];
            cell.ObjectType = ObjectType.Laser;
            cell.Editable = Editable;
            cell.LaserObject = new LaserData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                LaserColor = LaserColor
            };
        }

        /// <summary>
        /// Same routing as UpdateLaserData. Inventory cells are always stored as editable, and the
        /// grid keeps the given flag.
        /// </summary>
        private void UpdateMirrorData(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, MirrorType MirrorType, bool Editable, bool IsOnGrd, bool IsOnInventory)
        {
            Debug.Log($"{Position} Sync Mirror Position");
            
            if (IsOnGrd)
            {
                UpdateMirrorDataGrid(Position, WorldPosition, Rotation, MirrorType, Editable);
            }

            if (IsOnInventory)
            {
                UpdateMirrorDataInventory(Position, WorldPosition, Rotation, MirrorType, true);
            }
        }
        
        /// <summary>
        /// Only MirrorObject is replaced, and ObjectType decides which object a later load reads.
        /// </summary>
        private void UpdateMirrorDataGrid(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, MirrorType MirrorType, bool Editable)
        {
            var cell = GameLevelDatas[GameLevelIndex].gridData.Rows[Position.y].Cells[Position.x];
            cell.ObjectType = ObjectType.Mirror;
            cell.Editable = Editable;
            cell.MirrorObject = new MirrorData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                MirrorType = MirrorType
            };
        }

        private void UpdateMirrorDataInventory(Vector2Int Position, Vector3 WorldPosition, Vector3 Rotation, MirrorType MirrorType, bool Editable)
        {
            var cell = GameLevelDatas[GameLevelIndex].inventoryData.Rows[Position.y].Cells[Position.x];
            cell.ObjectType = ObjectType.Mirror;
            cell.Editable = Editable;
            cell.MirrorObject = new MirrorData()
            {
                Position = Position,
                WorldPosition = WorldPosition,
                Rotation = Rotation,
                MirrorType = MirrorType
            };
        }

        #endregion
        
    }

    /// <summary>
    /// The constructor gives both parts non-null values, so a level with no file on disk still
    /// loads as an empty layout.
    /// </summary>
    [Serializable]
    public class GameLevelData
    {
        public GameGridData gridData;
        public GameInventoryData inventoryData;

        public GameLevelData()
        {
            gridData = new GameGridData();
            inventoryData = new GameInventoryData();
        }
    }
    
    /// <summary>
    /// Files live at Data/Grid/GridLevelData_{i}.json and
    /// Data/Inventory/InventoryLevelData_{i}.json. These are relative paths, so they resolve
    /// against the process's current working directory.
    /// </summary>
    public static class GameLevelHandler
    {
        private const string Path = "Data";
        private const string EditorPath = @"D:\Projects\Unity\Projects\Gra_2D_Zlecenie\Assets\Data";
        private const string GameGridPath = "Grid";
        private const string InventoryGridPath = "Inventory";
        private const string GameGridBaseFileName = "GridLevelData";
        private const string InventoryGridBaseFileName = "InventoryLevelData";
        
        
        #region Save
        
        /// <summary>
        /// Extension method. It writes all grid files, then all inventory files, one file per array
        /// element, overwriting existing files with the same index.
        /// </summary>
        public static void SaveData(this GameLevelData[] data)
        {
            SaveGridData(data);
            SaveInventoryData(data);
        }

        /// <summary>
        /// Writes grid files, then inventory files, one after the other. Because the method is
        /// async void, callers cannot await completion or catch its exceptions.
        /// </summary>
        public static async void SaveDataAsync(this GameLevelData[] data)
        {
            await SaveGridDataAsync(data);
            await SaveInventoryDataAsync(data);
        }
        
        private static void SaveGridData(GameLevelData[] data)
        {
            // FileExist also returns true for directories, which is what this check relies on.
            // CreateDirectory also creates the parent Data folder when needed.
            if (!FileExist(GetFolderPath(GameGridPath)))
                System.IO.Directory.CreateDirectory(GetFolderPath(GameGridPath));
            

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = $"{GameGridBaseFileName}_{i}.json";
                string path = GetPath(GameGridPath, fileName);
                
                // JsonUtility writes the serializable fields of the grid data. For example,
                // element 5 goes to Data/Grid/GridLevelData_5.json.
                string json = JsonUtility.ToJson(data[i].gridData);
                System.IO.File.WriteAllText(path, json);
            }
        }
        
        private static async Task SaveGridDataAsync(GameLevelData[] data)
        {
            if (!FileExist(GetFolderPath(GameGridPath)))
                System.IO.Directory.CreateDirectory(GetFolderPath(GameGridPath));
            
            for (int i = 0; i < data.Length; i++)
            {
                string fileName = $"{GameGridBaseFileName}_{i}.json";
                string path = GetPath(GameGridPath, fileName);
                
                string json = JsonUtility.ToJson(data[i].gridData);
                await System.IO.File.WriteAllTextAsync(path, json);
            }
        }

        private static void SaveInventoryData(GameLevelData[] data)
        {
            if(!FileExist(GetFolderPath(InventoryGridPath)))
                System.IO.Directory.CreateDirectory(GetFolderPath(InventoryGridPath));

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = $"{InventoryGridBaseFileName}_{i}.json";
                string path = GetPath(InventoryGridPath, fileName);
                
                string json = JsonUtility.ToJson(data[i].inventoryData);
                System.IO.File.WriteAllText(path, json);
            }
        }
        
        private static async Task SaveInventoryDataAsync(GameLevelData[] data)
        {
            if(!FileExist(GetFolderPath(InventoryGridPath)))
                System.IO.Directory.CreateDirectory(GetFolderPath(InventoryGridPath));

            for (int i = 0; i < data.Length; i++)
            {
                string fileName = $"{InventoryGridBaseFileName}_{i}.json";
                string path = GetPath(InventoryGridPath, fileName);
                
                string json = JsonUtility.ToJson(data[i].inventoryData);
                await System.IO.File.WriteAllTextAsync(path, json);
            }
        }
        
        #endregion
        
        #region Read

        /// <summary>
        /// The level count is fixed at 24, and every entry starts empty. The grid pass then fills
        /// gridData, and the inventory pass fills inventoryData.
        /// </summary>
        public static GameLevelData[] ReadData()
        {
            GameLevelData[] data = new GameLevelData[24];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = new GameLevelData();
            }

            ReadGridData(ref data);
            ReadInvntoryData(ref data);
            
            return data;
        }
        
        public static async Task<GameLevelData[]> ReadDataAsync()
        {
            var data = new GameLevelData[24];

            for (int i = 0; i < data.Length; i++)
            {
                data[i] = new GameLevelData();
            }

            data = await ReadGridDataAsync(data);
            data = await ReadInvntoryDataAsync(data);

            return data;
        }

        /// <summary>
        /// With no folder, or an empty folder, every level gets a fresh grid. Otherwise it reads
        /// indices 0 up to the number of files in the folder, counting every file, not only
        /// matching names. For example, files _0, _1 and _3 give a count of 3: 0 and 1 load, 2 is
        /// missing and stays empty, and _3 is never read. Levels from the count up to 23 keep their
        /// constructor data.
        /// </summary>
        private static void ReadGridData(ref GameLevelData[] data)
        {
            if (!FileExist(GetFolderPath(GameGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return;
            }

            int filesCount = new System.IO.DirectoryInfo(GetFolderPath(GameGridPath)).GetFiles().Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return;
            }

            for (int i = 0; i < filesCount; i++)
            {
                string fileName = $"{GameGridBaseFileName}_{i}.json";
                string path = GetPath(GameGridPath, fileName);

                if (!FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].gridData = new GameGridData();
                    continue;
                }
                    
                
                string json = System.IO.File.ReadAllText(path);
                data[i].gridData = JsonUtility.FromJson<GameGridData>(json);
            }

        }
        
        /// <summary>
        /// Same rules as ReadGridData, but reads files asynchronously and returns the same array it
        /// was given.
        /// </summary>
        public static async Task<GameLevelData[]> ReadGridDataAsync(GameLevelData[] data)
        {
            if (!FileExist(GetFolderPath(GameGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return data;
            }

            int filesCount = new System.IO.DirectoryInfo(GetFolderPath(GameGridPath)).GetFiles().Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].gridData = new GameGridData();
                }
                return data;
            }

            for (int i = 0; i < filesCount; i++)
            {
                string fileName = $"{GameGridBaseFileName}_{i}.json";
                string path = GetPath(GameGridPath, fileName);

                if (!FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].gridData = new GameGridData();
                    continue;
                }
                
                string json = await System.IO.File.ReadAllTextAsync(path);
                data[i].gridData = JsonUtility.FromJson<GameGridData>(json);
            }

            return data;

        }
        
        /// <summary>
        /// Same rules as ReadGridData, applied to the Inventory folder and inventoryData.
        /// </summary>
        private static void ReadInvntoryData(ref GameLevelData[] data)
        {
            if (!FileExist(GetFolderPath(InventoryGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return;
            }

            int filesCount = new System.IO.DirectoryInfo(GetFolderPath(InventoryGridPath)).GetFiles().Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return;
            }

            for (int i = 0; i < filesCount; i++)
            {
                string fileName = $"{InventoryGridBaseFileName}_{i}.json";
                string path = GetPath(InventoryGridPath, fileName);

                if (!FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].inventoryData = new GameInventoryData();
                    continue;
                }
                    
                
                string json = System.IO.File.ReadAllText(path);
                data[i].inventoryData = JsonUtility.FromJson<GameInventoryData>(json);
            }

        }
        
        /// <summary>
        /// Asynchronous form of ReadInvntoryData with the same file-count indexing. It returns the
        /// array it was given.
        /// </summary>
        public static async Task<GameLevelData[]> ReadInvntoryDataAsync(GameLevelData[] data)
        {
            if (!FileExist(GetFolderPath(InventoryGridPath)))
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return data;
            }

            int filesCount = new System.IO.DirectoryInfo(GetFolderPath(InventoryGridPath)).GetFiles().Length;

            if (filesCount <= 0)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    data[i].inventoryData = new GameInventoryData();
                }
                return data;
            }

            for (int i = 0; i < filesCount; i++)
            {
                string fileName = $"{InventoryGridBaseFileName}_{i}.json";
                string path = GetPath(InventoryGridPath, fileName);

                if (!FileExist(path))
                {
                    Debug.Log($"i-{i} ,  data.lenght-{data.Length} ,  files.count-{filesCount}");
                    data[i].inventoryData = new GameInventoryData();
                    continue;
                }
                
                string json = await System.IO.File.ReadAllTextAsync(path);
                data[i].inventoryData = JsonUtility.FromJson<GameInventoryData>(json);
            }

            return data;

        }
        
        #endregion

        #region Utilities

        /// <summary>
        /// True when either a file or a directory exists at the path. Callers use it for both.
        /// </summary>
        private static bool FileExist(string path)
        {
            return System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
        }
        
        /// <summary>
        /// Joins Data, the folder and the file name with the platform separator, for example
        /// Data/Grid/GridLevelData_0.json. The base folder is logged on every call.
        /// </summary>
        private static string GetPath(string folder, string fileName)
        {
            string path = Path;
            Debug.Log(path);
            return System.IO.Path.Combine(path, folder, fileName) ?? string.Empty;
        }
        
        /// <summary>
        /// Same as GetPath without a file name, for example Data/Inventory.
        /// </summary>
        private static string GetFolderPath(string folder)
        {
            string path = Path;
            Debug.Log(path);
            return System.IO.Path.Combine(path, folder) ?? string.Empty;
        }
        
        #endregion
    }

    /// <summary>
    /// Serialized inside a cell by JsonUtility. Position is the cell coordinate (x = cell, y =
    /// row), WorldPosition and Rotation (Euler degrees) feed Instantiate, and LaserColor selects
    /// the prefab.
    /// </summary>
    [Serializable]
    public class LaserData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;
        public Color LaserColor;
    }

    /// <summary>
    /// Same layout as LaserData, with MirrorType choosing the prefab.
    /// </summary>
    [Serializable]
    public class MirrorData
    {
        public Vector2Int Position;
        public Vector3 WorldPosition;
        public Vector3 Rotation;
        public MirrorType MirrorType;
    }
    
    [Serializable]
    public class RowData
    {
        public CellData[] Cells;

        /// <summary>
        /// Fills every slot with a new CellData, so a freshly built row never has null cells.
        /// </summary>
        public RowData(int lenght)
        {
            Cells = new CellData[lenght];

            for (int i = 0; i < Cells.Length; i++)
            {
                Cells[i] = new CellData();
            }
        }
    }
    
}
