/*
 * Shows a tab as selected or unselected by activating exactly one of its two child objects.
 */
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class PVPEventTab : MonoBehaviour
    {
        public GameObject Selected;
        public GameObject Unselected;

        public void Select()
        {
            SetSelected(true);
        }

        public void Deselect()
        {
            SetSelected(false);
        }

        private void SetSelected(bool selected)
        {
            Selected.SetActive(selected);
            Unselected.SetActive(!selected);
        }
    }
}
