/*
 * Colors one laser segment by cloning the given material, setting its base and emission color, and
 * assigning the clone to the MeshRenderer, so segments do not share a color.
 */
using UnityEngine;

namespace Scrpts.UI
{
    public class LaserSegment : MonoBehaviour
    {
        public Color segmentColor;

        public void ApplyColor(Color color, Material source)
        {
            MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
            Material newMaterial = new Material(source);

            segmentColor = color;

            newMaterial.color = segmentColor;
            // Enabling this keyword lets the emission color set next take effect in shaders that
            // use it.
            newMaterial.EnableKeyword("_EMISSION");
            newMaterial.SetColor("_EmissionColor", segmentColor);
            meshRenderer.material = newMaterial;
        }
    }
}
