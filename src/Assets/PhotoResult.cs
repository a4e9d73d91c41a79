using UnityEngine;
using UnityEngine.UI;

public class PhotoResult : MonoBehaviour
{
    public RawImage previewImage;
    public Text scoreText;
    public string scoreDescription;

    public void InitializePhotoResult(Texture2D texture, int score) {
        // in this stage is when the score is known, so we show it now.
        previewImage.texture = texture;
        scoreText.text = this.scoreDescription + score.ToString() + "/100";
    }
}
