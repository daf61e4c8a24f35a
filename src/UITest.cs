/*
 * Test screen that hides the input label, sends a Login request with a fixed name from Update on
 * every frame, and prints each reply code. GotoBattle loads the battle scene.
 */
using UnityEngine;

public class UITest : MonoBehaviour
{
    public UILabel input;
    void Start()
    {
        input.gameObject.SetActive(false);
    }

    void Update()
    {
        Login();
    }

    void Login()
    {
        WWWForm form = new WWWForm();
        form.AddField("name", "tester");
        Net.Send("Login", form, OnLoginResponse);
    }

    void OnLoginResponse(System.Object obj, int code)
    {
        print(code);
    }
    void RequestCopyInfo(string copyId) { 

    }

    public void GotoBattle() {
        Application.LoadLevel(SenceID.BATTLE);
    }
}
