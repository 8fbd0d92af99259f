/*
 * A charge-indicator piece whose marked and unmarked widgets resize together.
 */
using NGUIControlsLibrary;
using UnityEngine;

namespace Zenmetor.ContractKiller3
{
    public class WeaponChargePiece : ProgressDot<UIWidget>
    {
        private int _maxWidth;

        public void SetWidth(int width)
        {
            if (_maxWidth == 0)
            {
                _maxWidth = Mathf.Max(Marked.width, Unmarked.width);
            }

            // Scales both proportionally: marked 40, unmarked 50 and a target of 30 give 24 and
            // 30.
            Marked.width = Marked.width * width / _maxWidth;
            Unmarked.width = Unmarked.width * width / _maxWidth;
        }

    }
}
