/*
 * Applies the sprite chosen in SpriteSettings to this object. Based on its type, it subscribes to
 * one SpriteSettings event and applies each sprite received to either a UI Image or a
 * SpriteRenderer. Awake caches only the component that matches extensionType, and UpdateSprite
 * writes to that same one. OnDestroy unsubscribes using the same type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scrpts
{
	public class ImageExtension : MonoBehaviour
	{
		[SerializeField]
		private ImageType type;
		[SerializeField]
		private ImageExtensionType extensionType;

		private Image image;
		private SpriteRenderer spriteRenderer;

		private void Awake()
		{
			if(extensionType == ImageExtensionType.Image)
			{
				image = GetComponent<Image>();
			}
			else
			{
				spriteRenderer = GetComponent<SpriteRenderer>();
			}
			// Subscribing after the component is cached means an incoming sprite always has a
			// target. SpriteSettings broadcasts every second, so a new image receives its sprite
			// within a second.
			RegisterHandlers(type);
		}

		private void OnDestroy()
		{
			UnregisterHandlers(type);
		}

		public enum ImageExtensionType
		{
			Image,
			SpriteRenderer
		}

		private void RegisterHandlers(ImageType type)
		{
			switch (type)
			{
				case ImageType.Fields:
					SpriteSettings.OnLoadGameFields += UpdateSprite;
					break;
				case ImageType.MenuBackground:
					SpriteSettings.OnLoadMenuBackground += UpdateSprite;
					break;
				case ImageType.GameBackground:
					SpriteSettings.OnLoadGameBackground += UpdateSprite;
					break;
				case ImageType.GameGridBackground:
					SpriteSettings.OnLoadGameGridBackground += UpdateSprite;
					break;
				default:
					// Unknown types fall back to the game-fields event; UnregisterHandlers uses
					// the same fallback so subscribing and unsubscribing stay paired.
					SpriteSettings.OnLoadGameFields += UpdateSprite;
					break;
			}
		}

		private void UnregisterHandlers(ImageType type)
		{
			switch (type)
			{
				case ImageType.Fields:
					SpriteSettings.OnLoadGameFields -= UpdateSprite;
					break;
				case ImageType.MenuBackground:
					SpriteSettings.OnLoadMenuBackground -= UpdateSprite;
					break;
				case ImageType.GameBackground:
					SpriteSettings.OnLoadGameBackground -= UpdateSprite;
					break;
				case ImageType.GameGridBackground:
					SpriteSettings.OnLoadGameGridBackground -= UpdateSprite;
					break;
				default:
					SpriteSettings.OnLoadGameFields -= UpdateSprite;
					break;
			}
		}

		private void UpdateSprite(Sprite newSprite)
		{
			if(extensionType == ImageExtensionType.Image)
			{
				image.sprite = newSprite;
				return;
			}
			spriteRenderer.sprite = newSprite;
		}
	}
}
