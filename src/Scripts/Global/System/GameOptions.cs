/*
 * Remembers the last object picked up through the MirrorSystem and LaserSystem events and drives
 * the rotation button. The button shows the object's z angle, and ChangeObjectRotation turns the
 * object in 5-degree steps. Leave loads scene 0.
 */
using Scrpts.UI;
using Scrpts.UI.Drag___Drop_System;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Scrpts
{
    public class GameOptions : MonoBehaviour
    {
        [Header("UI Properties")]
        [SerializeField]
        private Button LeaveButton;
        [SerializeField]
        private Button RotationButton;
      
        [SerializeField]
        private ObjectUIExtension lastObjectSelected;

        private void Awake()
        {
            MirrorSystem.OnPickUpMirror += OnObjectSelected;
            LaserSystem.OnPickUpLaser += OnObjectSelected;
        }

        private void OnDestroy()
        {
            MirrorSystem.OnPickUpMirror -= OnObjectSelected;
            LaserSystem.OnPickUpLaser -= OnObjectSelected;
        }

        private void OnObjectSelected(ObjectUIExtension objectUIExtension)
        {
            lastObjectSelected = objectUIExtension;
            UpdateRotationText();
        }

        private void UpdateRotationText()
        {
            if (RotationButton == null)
            {
                return;
            }

            var rotation = RotationButton.transform.GetChild(0).GetComponent<TMP_Text>();
            // eulerAngles.z lies in [0, 360), so a turn of -5 degrees shows as 355.
            int angle = Mathf.RoundToInt(lastObjectSelected.transform.eulerAngles.z);
            rotation.text = $"{angle}";
        }

        public void ChangeObjectRotation(int direction)
        {
            if (lastObjectSelected == null)
            {
                return;
            }

            // Non-editable objects are locked only in the scene with build index 1; in other
            // scenes they can still be turned.
            if(lastObjectSelected.EditableObject == false)
            {
                if(SceneManager.GetActiveScene().buildIndex == 1)
                {
                    return;
                }
            }

            Vector3 newRotation = lastObjectSelected.transform.rotation.eulerAngles;
            // direction sets the sign and size of the turn: -1 from 0 gives -5, which
            // Quaternion.Euler stores as 355.
            newRotation.z += direction * 5;
            newRotation.z = Mathf.RoundToInt(newRotation.z);
            lastObjectSelected.transform.rotation = Quaternion.Euler(newRotation);

            UpdateRotationText();
            // After rotating, this runs the object's pointer-up handler with no event data.
            lastObjectSelected.OnPointerUp(null);
        }

        public void Leave() => SceneManager.LoadScene(0);
    }
}
