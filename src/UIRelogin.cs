/*
 * Returns to the login flow by loading the INIT scene when ToLogin is called.
 */
using UnityEngine;

public class UIRelogin : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
    /// <summary>
    /// 返回登录界面
    /// </summary>
    public void ToLogin() {
        Application.LoadLevel(SenceID.INIT);
    }
}
