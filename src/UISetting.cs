/*
 * Settings panel for music and sound volume, name change and clearing the stored player id. The
 * sliders are loaded from BMGPlayer in Start, and each change is applied at once and saved to
 * PlayerPrefs.
 */
using System;
using UnityEngine;

public class UISetting : MonoBehaviour
{
    public UISlider musicSlider;
    public UISlider soundSlider;
    private String newName;
    public UILabel newNameInput;
    public UILabel idLabel;
	void Start ()
	{
	    musicSlider.value = BMGPlayer.GetBMGPlayerVolume();
        soundSlider.value = BMGPlayer.soundVolue;
	    idLabel.text = Gamer.id;
	}
	
	void Update () {
	
	}
    /// <summary>
    /// 修改名字
    /// </summary>
    public void ChnageName()
    {
        newName = newNameInput.text;
        // The name is sent as Base64 of its UTF-8 bytes, so any characters pass through the form.
        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(newName);
        newName = Convert.ToBase64String(bytes);
        WWWForm form = new WWWForm();
        form.AddField("newName", newName);
        Net.Send("ChangeName", form, OnResponse);
    }
    void OnResponse(System.Object data, int code)
    {
        if (code != 0)
            return;
        // On success the plain text from the input, not the encoded form, becomes Gamer.name, and
        // listeners are told of the change.
        Gamer.name = newNameInput.text;
        EventDispather.DispatchEvent(new GameEvent(EventName.GAMER_NAME_CHANGE));
    }
    /// <summary>
    /// 清除GamerID
    /// </summary>
    public void CleanGamer()
    {
        // Removes only the saved key; the in-memory Gamer data stays as it is.
        PlayerPrefs.DeleteKey("gamer_id");
    }
    public void EnterTransition()
    {
        GetComponent<TweenAlpha>().PlayForward();
    }

    public void ExitTransition()
    {
        GetComponent<TweenAlpha>().PlayReverse();
    }
    public void MusicVolume()
    {
        BMGPlayer.SetBMGPlayerVolume(musicSlider.value);
        PlayerPrefs.SetFloat("BMGVolume",musicSlider.value);
    }
    public void SoundVolume() {
        BMGPlayer.soundVolue = soundSlider.value;
        PlayerPrefs.SetFloat("SoundVolume", soundSlider.value);
    }
    public void Close() {
        gameObject.SetActive(false);
    }
}
