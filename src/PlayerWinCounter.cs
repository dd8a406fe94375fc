/*
 * Draws a player's row of crown icons, one per round needed to win and filled for the rounds
 * already won. It also exposes the label's tint and renumbers the label from the player ID. The
 * serialized crown image is both the first icon and the template cloned for the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerWinCounter : MonoBehaviour
{
    [SerializeField] private Image crownImage;
    [SerializeField] private Text playerText;

    [Header("Sprites")]
    [SerializeField] private Sprite crownEmptySprite;
    [SerializeField] private Sprite crownSprite;
    [SerializeField] private Sprite crownFinalEmptySprite;
    [SerializeField] private Sprite crownFinalSprite;

    private int playerID;
    private float spacing = 25f;

    #region Public Methods
    public void UpdateCrownIcons()
    {
        // With 3 rounds to win and 2 wins, crowns 0 and 1 are filled and crown 2 gets the empty
        // final sprite.
        for (int i = 0; i < GameSettings.noOfRoundWinsToFinish; ++i)
        {
            Image currentCrown;
            if (i == 0)
            {
                currentCrown= crownImage;
            }
            else
            {
                currentCrown = Instantiate(crownImage);
                currentCrown.gameObject.transform.SetParent(this.gameObject.transform, false);

                Vector2 pos = currentCrown.rectTransform.anchoredPosition;
                // Each clone sits spacing * i to the right of the template, e.g. 50 units for the
                // third crown.
                pos.x = crownImage.rectTransform.anchoredPosition.x + spacing * i;
                currentCrown.rectTransform.anchoredPosition = pos;
            }

            if (GameSettings.playerWins[playerID] > i)
            {
                // The last crown always uses a final sprite and is nudged 10 units right and
                // doubled in scale, whether won or not.
                if (i + 1 == GameSettings.noOfRoundWinsToFinish)
                {
                    currentCrown.sprite = crownFinalSprite;
                    currentCrown.rectTransform.anchoredPosition += Vector2.right * 10;
                    currentCrown.rectTransform.localScale *= 2;
                }
                else
                {
                    currentCrown.sprite = crownSprite;
                }
            }
            else
            {
                if (i + 1 == GameSettings.noOfRoundWinsToFinish)
                {
                    currentCrown.sprite = crownFinalEmptySprite;
                    currentCrown.rectTransform.anchoredPosition += Vector2.right * 10;
                    currentCrown.rectTransform.localScale *= 2;
                }
                else
                {
                    currentCrown.sprite = crownEmptySprite;
                }
            }
        }
    }

    public Color TextColour
    {
        get { return playerText.color; }
        set { playerText.color = value; }
    }

    public int PlayerID
    {
        get
        {
            return playerID;
        }
        set
        {
            playerID = value;
            string name = playerText.text;
            // Each '1' in the label becomes the first digit of the 1-based ID, so "Player 1" set
            // to ID 2 reads "Player 3"; IDs of 9 and up keep only the leading digit.
            name = name.Replace('1', (value + 1).ToString()[0]);
            playerText.text = name;
        }
    }
    #endregion
}
