using UnityEngine;
public class NGUIHelper
{
    /// <summary>
    /// 按钮注册回调 方便脚本找点击了那个按钮
    /// </summary>
    /// <param name="name"></param>
    /// <param name="d"></param>
    public static void RegisterClickFunc(string name, UIEventListener.VoidDelegate d)
    {
        // GameObject.Find only returns active objects, so the button must be active when this
        // runs.
        GameObject go = GameObject.Find(name);

        // Assigning onClick replaces any delegate registered before.
        UIEventListener.Get(go).onClick  = d;
    }
    /// <summary>
    /// 设置指定按钮的图片
    /// </summary>
    /// <param name="button"></param>
    /// <param name="spriteName"></param>
    public static void SetSprite(GameObject button, string spriteName)
    {
        // Takes the first UISprite found on the button or its children.
        UISprite sprite = button.GetComponentInChildren<UISprite>();
        sprite.spriteName = spriteName;       
    } 
}
