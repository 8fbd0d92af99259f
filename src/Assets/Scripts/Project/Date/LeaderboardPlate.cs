/*
 * Fills one leaderboard row with rank, name and score, and recolours it when the row belongs to
 * the local player. The line sprites and the drag component are optional, so the same script
 * serves prefabs with or without them.
 */
using UnityEngine;
using zenmetor.Gluon;

namespace Zenmetor.ContractKiller3
{
    public class LeaderboardPlate : MonoBehaviour
    {
        public UISprite       Border;
        public UISprite       Line1;
        public UISprite       Line2;
        public LabelLocalization Position;
        public LabelLocalization Name;
        public LabelLocalization Score;
        
        public Color        PlayerColor;

        public void Init(RankedLeaderboardEntry entry, UIScrollView scrollView, bool isPlayer)
        {
            Position.nonLocalizedText = entry.entryValueRank.ToString();
            // The name shown comes from the entry's extraInfo field.
            Name.nonLocalizedText     = entry.extraInfo;
            Score.nonLocalizedText    = entry.value.ToString();

            if(isPlayer)
            {
                Border.color = PlayerColor;
                if (Line1 != null) Line1.color = PlayerColor;
                if (Line2 != null) Line2.color = PlayerColor;
                // The label text is set through LabelLocalization, but the colour has to be set on
                // the UILabel on the same object.
                Position.GetComponent<UILabel>().color = PlayerColor;
                Name.GetComponent<UILabel>().color = PlayerColor;
                Score.GetComponent<UILabel>().color = PlayerColor;
            }

            var dragView = GetComponent<UIDragScrollView>();
            if(dragView != null)
            {
                dragView.scrollView = scrollView;
            }
        }
    }
}
