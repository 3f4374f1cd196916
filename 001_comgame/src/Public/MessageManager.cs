using com.game.manager;
using UnityEngine;

namespace com.game.Public.Message
{
    /// <summary>Shows a short message to the player on the "Message" label at the top of the UI.</summary>
    public class MessageManager
    {
        public enum ShowType
        {
            NORMAL,
            ERROR,
        }

        private static UILabel label;

        public static void Show(string text, ShowType type = ShowType.NORMAL)
        {
            if (!label)
            {
                GameObject go = new GameObject("Message");
                go.transform.parent = ViewManager.UIRoot.transform;
                label = go.AddComponent<UILabel>();
            }
            label.text = text;
            label.color = type == ShowType.ERROR ? Color.red : Color.white;
            Debug.Log("message: " + text);
        }

        public static void ShowError(string text)
        {
            Show(text, ShowType.ERROR);
        }
    }

    /// <summary>Shows the word of a server's error code ("ErrorCode_" and the code).</summary>
    public class ErrorCodeManager
    {
        public static void ShowError(ushort code)
        {
            MessageManager.ShowError(LanguageManager.GetWord("ErrorCode_" + code));
        }
    }
}
