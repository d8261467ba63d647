/*
 * Connects UI texture loading to the SingleTextureStore singleton, and fills control-enable
 * conditions from a table. SetUiTextureHandleFunction must run before the holder asks for
 * textures, because it installs the load and release delegates. A load request wraps the name and
 * callback in a TextureAssetUserData and passes it to RequestTexture. The store passes that object
 * back to AssetBundleLoaded_Texture, which calls the callback with the name and the texture.
 */
using UnityEngine;

public static class NGUIX_UITextureHandler {
    public static void SetUiTextureHandleFunction() {
        NGUIX_UITextureHolder.LoadHandle = UITextureLoadHandler;
        NGUIX_UITextureHolder.ReleaseHandle = UITextureReleaseHandler;
    }

    private class TextureAssetUserData {
        public NGUIX_UITextureHolder.UITextureLoadedCallback callback;
        public string textureName = "";
    }
    /// <summary>
    /// user_data is the TextureAssetUserData built in UITextureLoadHandler. Exceptions thrown by
    /// the callback are caught here, so they do not reach the texture store's completion code.
    /// </summary>
    private static void AssetBundleLoaded_Texture(Texture tex, object user_data) {
        TextureAssetUserData texUserData = user_data as TextureAssetUserData;
        if (texUserData == null || texUserData.callback == null) {
            return;
        }

        try {
            texUserData.callback(texUserData.textureName, tex);
        } catch (System.Exception) {
        }
    }


    public static void UITextureLoadHandler(string textureName, NGUIX_UITextureHolder.UITextureLoadedCallback callback) {
        // An empty name or a null callback makes no request, so the callback is never invoked.
        if (string.IsNullOrEmpty(textureName) || callback == null) {
            return;
        }

        TextureAssetUserData userData = new TextureAssetUserData();
        userData.callback = callback;
        userData.textureName = textureName;

        TSingleton<SingleTextureStore>.Me.RequestTexture(textureName, AssetBundleLoaded_Texture, userData);
    }

    public static void UITextureReleaseHandler(string textureName, float releaseWaitTime) {
    }

} //class NGUIX_UITextureHandler

public static class UIControlEnableComponent
{
    public static bool SetUIControlEnableInfo(NGUIX_UIControlEnableComponent ctrl)
    {
        // Returns false and leaves the control's fields unchanged when RunHandler.Me is not set or
        // no row matches the control's id.
        if (RunHandler.Me)
        {
            UIControlEnable  data = RCD.SelectDic<int,UIControlEnable>((int)ctrl.m_Id);
            if (null != data)
            {
                ctrl.m_LevelCondition = data.Level;
                ctrl.m_GuideCondition = data.GuideId;
                ctrl.m_Hide = data.Hide;
                return true;
            }
        }

        return false;
    }
}
