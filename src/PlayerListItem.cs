/*
 * Shows a lobby player's name and, when available, their large Steam avatar converted to a
 * texture.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;

public class PlayerListItem : MonoBehaviour
{
    public string playerName;
    public int connectionId;
    public ulong steamId;

    public TextMeshProUGUI playerNameText;
    public RawImage playerIcon;

    public void SetData()
    {
        playerNameText.text = playerName;

        int imageId = SteamFriends.GetLargeFriendAvatar((CSteamID)steamId);
        // On -1 the method returns early, leaving the previous icon in place.
        if (imageId == -1) return;

        playerIcon.texture = GetSteamImageTexture(imageId);
    }

    private Texture2D GetSteamImageTexture(int imgId)
    {
        Texture2D tex = null;

        uint width, height;
        if(SteamUtils.GetImageSize(imgId, out width, out height))
        {
            // Four bytes per RGBA pixel: a 184x184 avatar needs 135,424 bytes. If either Steam
            // call fails, null is returned.
            byte[] imgBuff = new byte[width * height * 4];

            if(SteamUtils.GetImageRGBA(imgId, imgBuff, (int)width * (int)height * 4))
            {
                tex = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
                tex.LoadRawTextureData(imgBuff);
                tex.Apply();
            }
        }
        return tex;
    }
}
