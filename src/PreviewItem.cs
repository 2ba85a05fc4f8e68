/*
 * Fills one preview row. The name falls back to tempName when fbName is empty, and the rank and
 * score labels are filled only if present. A default picture shows while the Photo component loads
 * the head image, and the top three ranks get a frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviewItem : MonoBehaviour
{

    [SerializeField]
    private Text name;
    [SerializeField]
    private Text score;
    [SerializeField]
    private Text rank;

    [SerializeField]
    private Photo photoImage;

    [SerializeField]
    private Sprite[] sprites;
    [SerializeField]
    private Image phoImage;
    [SerializeField]
    private Sprite defaultImage;
    [SerializeField]
    private RawImage photo;
    public void Init( GloInfoCardModel infoModel, int scorerank)
    {
        if (string.IsNullOrEmpty(infoModel.fbName))
        {
            name.text = infoModel.tempName;
        }
        else
        {
            name.text = infoModel.fbName;
        }
        if(rank)
        {
            rank.text = scorerank.ToString();
        }

        if (score)
        {
            score.text = infoModel.score.ToString();
        }

        // Resets the picture to the default before the new load starts.
        if (photo && defaultImage)
        {
            photo.texture = defaultImage.texture;
        }

        photoImage.url = infoModel.headUrl;
        photoImage.Load();

        SetPhotoOutLine(scorerank);
    }

    void SetPhotoOutLine(int rank)
    {
        // Without a frame image or at least three sprites, the frame is left unchanged. Sprites 0
        // to 2 go to ranks 1 to 3, and any other rank hides the frame.
        if (phoImage == null || sprites.Length < 3)
        {
            return;
        }

        phoImage.gameObject.SetActive(true);
        if (rank == 1)
        {
            phoImage.sprite = sprites[0];
        }
        else if (rank == 2)
        {
            phoImage.sprite = sprites[1];
        }
        else if (rank == 3)
        {
            phoImage.sprite = sprites[2];
        }
        else
        {
            phoImage.gameObject.SetActive(false);
        }
    }
}
