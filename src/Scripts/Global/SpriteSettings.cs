/*
 * Keeps one persistent object that lets the player pick one sprite in each of four image
 * categories and pushes those picks to images in any scene. On first Awake it survives scene
 * loads, builds a button tile for every sprite in each category's container, and hooks scene
 * loads. Clicking a tile stores its index in actualImagesData and highlights only that tile. A
 * coroutine then sends the chosen sprites through four static events once a second, and
 * ImageExtension components listen for them to set their own sprites.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts
{
    public class SpriteSettings : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; later copies see it and destroy themselves.
        /// </summary>
        public static SpriteSettings Instance;

        [SerializeField]
        private GameObject buttonTilePrefab;

        [Space(8)]
        [SerializeField]
        private RectTransform gameFieldsTileContainer;
        [SerializeField]
        private RectTransform gameBackgroundTileContainer;
        [SerializeField]
        private RectTransform menuBackgroundTileContainer;
        [SerializeField]
        private RectTransform gameGridBackgroundTileContainer;

        [Space(18)]
        [SerializeField]
        private AllImagesData baseImagesData;
        [Space(18)]
        [SerializeField]
        private ImagesData actualImagesData;

        public static event Action<Sprite> OnLoadGameFields;
        public static event Action<Sprite> OnLoadGameBackground;
        public static event Action<Sprite> OnLoadMenuBackground;
        public static event Action<Sprite> OnLoadGameGridBackground;

        private void Awake()
        {
            // A copy brought in by reloading a scene removes itself, so only one set of tiles and
            // one broadcast loop exist.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;

            DontDestroyOnLoad(gameObject);
            // A coroutine runs up to its first yield right away, so every tile exists before Start
            // looks tiles up by index.
            StartCoroutine(SpawnButtonsTiles());

            // Each scene load restarts the broadcast so images in the new scene receive the
            // current picks.
            SceneManager.sceneLoaded += StartUpdatingImages;
        }

        private void Start()
        {
            UpdateUI();
            StartUpdatingImages();
        }

        private void OnDestroy()
        {
            // OnDestroy also runs on duplicates destroyed in Awake; only the registered instance
            // unhooks and stops its coroutines.
            if (Instance.gameObject == gameObject)
            {
                SceneManager.sceneLoaded -= StartUpdatingImages;
                StopAllCoroutines();
            }     
        }

        /// <summary>
        /// Replays the saved picks by invoking each stored tile's click handler, which runs Select
        /// with the same index and sets the highlight. Each saved index must be below its
        /// container's child count, or GetChild throws.
        /// </summary>
        private void UpdateUI()
        {
            gameFieldsTileContainer.transform.GetChild(actualImagesData.GameFieldSpriteIndex).GetComponent<Button>().onClick.Invoke();
            gameBackgroundTileContainer.transform.GetChild(actualImagesData.GameBackgroundSpriteIndex).GetComponent<Button>().onClick.Invoke();
            menuBackgroundTileContainer.transform.GetChild(actualImagesData.MenuBackgroundSpriteIndex).GetComponent<Button>().onClick.Invoke();
            gameGridBackgroundTileContainer.transform.GetChild(actualImagesData.GameGridBackgroundSpriteIndex).GetComponent<Button>().onClick.Invoke();
        }

        private void StartUpdatingImages(Scene scene, LoadSceneMode mode)
        {
            StartUpdatingImages();
        }

        private void StartUpdatingImages()
        {
            // Start and every scene load both call this, so stopping first keeps only one
            // UpdateImages loop running.
            StopAllCoroutines();
            StartCoroutine(UpdateImages());
        }

        private IEnumerator UpdateImages()
        {
            // Repeats every second, so a listener that subscribes late still gets the current
            // sprite within one second. A saved index outside its sprite array throws here and
            // ends the loop.
            while (true)
            {
                OnLoadGameFields?.Invoke(baseImagesData.GameFieldSprites[actualImagesData.GameFieldSpriteIndex]);
                OnLoadMenuBackground?.Invoke(baseImagesData.MenuBackgroundSprites[actualImagesData.MenuBackgroundSpriteIndex]);
                OnLoadGameBackground?.Invoke(baseImagesData.GameBackgroundSprites[actualImagesData.GameBackgroundSpriteIndex]);
                OnLoadGameGridBackground?.Invoke(baseImagesData.GameGridBackgroundSprites[actualImagesData.GameGridBackgroundSpriteIndex]);

                yield return new WaitForSeconds(1f);
            }  
        }

        /// <summary>
        /// A tile's position in its container equals its sprite's index, which UpdateSelectedTileUI
        /// and UpdateUI rely on. Child 1 of the tile prefab is the preview Image.
        /// </summary>
        private IEnumerator SpawnButtonsTiles()
        {
            for (int i = 0; i < baseImagesData.GameFieldSprites.Length; i++)
            {
                GameObject newButton = Instantiate(buttonTilePrefab, gameFieldsTileContainer);
                AddListener(newButton, i, ImageType.Fields);
                newButton.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.GameFieldSprites[i];
            }
            for (int i = 0; i < baseImagesData.MenuBackgroundSprites.Length; i++)
            {
                GameObject newButton = Instantiate(buttonTilePrefab, menuBackgroundTileContainer);
                AddListener(newButton, i, ImageType.MenuBackground);
                newButton.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.MenuBackgroundSprites[i];
            }
            for (int i = 0; i < baseImagesData.GameBackgroundSprites.Length; i++)
            {
                GameObject newButton = Instantiate(buttonTilePrefab, gameBackgroundTileContainer);
                AddListener(newButton, i, ImageType.GameBackground);
                newButton.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.GameBackgroundSprites[i];
            }
            for (int i = 0; i < baseImagesData.GameGridBackgroundSprites.Length; i++)
            {
                GameObject newButton = Instantiate(buttonTilePrefab, gameGridBackgroundTileContainer);
                AddListener(newButton, i, ImageType.GameGridBackground);
                newButton.transform.GetChild(1).GetComponent<Image>().sprite = baseImagesData.GameGridBackgroundSprites[i];
            }

            yield return new WaitForEndOfFrame();
        }

        private void AddListener(GameObject buttonObject, int index, ImageType type)
        {
            // The lambda captures the index parameter, so each button keeps its own value rather
            // than the loop's final one.
            buttonObject.GetComponent<Button>().onClick.AddListener(() => Select(type, index));
        }

        private void Select(ImageType type, int index)
        {
            switch (type)
            {
                case ImageType.Fields:
                    actualImagesData.GameFieldSpriteIndex = index;
                    break;
                case ImageType.MenuBackground:
                    actualImagesData.MenuBackgroundSpriteIndex = index;
                    break;
                case ImageType.GameBackground:
                    actualImagesData.GameBackgroundSpriteIndex = index;
                    break;
                case ImageType.GameGridBackground:
                    actualImagesData.GameGridBackgroundSpriteIndex = index;
                    break;
            }

            UpdateSelectedTileUI(type, index);
        }

        /// <summary>
        /// The Image on each tile root acts as the selection mark and is enabled only on the tile
        /// at the chosen index. An unknown type leaves every tile unchanged.
        /// </summary>
        private void UpdateSelectedTileUI(ImageType type, int index)
        {
            Debug.Log("Update UI");
            RectTransform parentTransform;
            switch (type)
            {
                case ImageType.Fields:
                    parentTransform = gameFieldsTileContainer;
                    break;
                case ImageType.MenuBackground:
                    parentTransform = menuBackgroundTileContainer;
                    break;
                case ImageType.GameBackground:
                    parentTransform = gameBackgroundTileContainer;
                    break;
                case ImageType.GameGridBackground:
                    parentTransform = gameGridBackgroundTileContainer;
                    break;
                default:
                    return;
            }

            for (int i = 0; i < parentTransform.childCount; i++)
            {
                parentTransform.transform.GetChild(i).GetComponent<Image>().enabled = i == index;
            }
        }
    }
}
