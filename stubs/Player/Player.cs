// The one short example that does the engine's part (a stand-in, like the rest of stubs/): it
// creates the AppStart GameObject, runs the player loop, and stands in for screen and touch with
// typed lines: "show" prints the active UI, "click <path>" clicks a GameObject, "type <path> <text>"
// sets the text of the UIInput there as the keyboard would, "quit" or the end of the input ends
// it. A line is taken once nothing has loaded for a third of a second. Where siblings share a
// name, a path names the i-th of them "name[i]", as "show" prints it.
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using com.game.start;
using UnityEngine;

public static class Player
{
    private const int QUIET_FRAMES = 10;

    public static void Main()
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.Add("quit");
        });
        reader.IsBackground = true;
        reader.Start();

        new GameObject("AppStart").AddComponent<AppStart>();
        int commandFrame = 0;
        while (true)
        {
            PlayerLoop.RunFrame();
            Thread.Sleep(1000 / Application.targetFrameRate);
            string command;
            if (WWW.Busy(QUIET_FRAMES) || Time.frameCount - commandFrame < QUIET_FRAMES || !lines.TryTake(out command))
            {
                continue;
            }
            command = command.Trim();
            if (command == "quit")
            {
                return;
            }
            if (command == "show")
            {
                foreach (GameObject root in PlayerLoop.Roots)
                {
                    Show(root.transform, root.name);
                }
            }
            else if (command.StartsWith("click "))
            {
                Click(command.Substring(6).Trim());
            }
            else if (command.StartsWith("type "))
            {
                string[] words = command.Substring(5).Trim().Split(new char[] { ' ' }, 2);
                Transform node = Node(words[0]);
                UIInput input = node != null ? node.GetComponent<UIInput>() : null;
                if (input != null)
                {
                    input.value = words.Length > 1 ? words[1] : string.Empty;
                }
                else if (node != null)
                {
                    Console.WriteLine("no UIInput at " + words[0]);
                }
            }
            else if (command.Length > 0)
            {
                Console.WriteLine("commands: show, click <path>, type <path> <text>, quit");
            }
            commandFrame = Time.frameCount;
        }
    }

    private static void Show(Transform node, string path)
    {
        GameObject go = node.gameObject;
        if (!go.activeSelf)
        {
            return;
        }
        string line = path;
        UILabel label = go.GetComponent<UILabel>();
        UIToggle toggle = go.GetComponent<UIToggle>();
        UISprite sprite = go.GetComponent<UISprite>();
        UIInput input = go.GetComponent<UIInput>();
        UISlider slider = go.GetComponent<UISlider>();
        Button button = go.GetComponent<Button>();
        if (label != null)
        {
            line += "  text=\"" + label.text.Replace("\n", "\\n") + "\"";
        }
        if (toggle != null)
        {
            line += "  toggle=" + (toggle.value ? "on" : "off");
        }
        if (sprite != null && sprite.spriteName.Length > 0)
        {
            line += "  sprite=" + sprite.spriteName;
        }
        if (input != null)
        {
            line += "  input=\"" + input.value + "\"";
        }
        if (slider != null)
        {
            line += "  slider=" + slider.value.ToString("0.00");
        }
        if (button != null && !button.isEnabled)
        {
            line += "  disabled";
        }
        Console.WriteLine(line);
        for (int i = 0; i < node.childCount; i++)
        {
            Show(node.GetChild(i), path + "/" + Name(node, i));
        }
    }

    /// <summary>The child's name, with its place among the siblings of that name where there are several.</summary>
    private static string Name(Transform parent, int index)
    {
        string name = parent.GetChild(index).name;
        int before = 0;
        int all = 0;
        for (int i = 0; i < parent.childCount; i++)
        {
            if (parent.GetChild(i).name == name)
            {
                before += i < index ? 1 : 0;
                all++;
            }
        }
        return all > 1 ? name + "[" + before + "]" : name;
    }

    /// <summary>The GameObject at the path, or null when it names none, which is said.</summary>
    private static Transform Node(string path)
    {
        Transform node = null;
        foreach (string part in path.Split('/'))
        {
            node = Find(node, part);
            if (node == null)
            {
                Console.WriteLine("no GameObject " + path);
                return null;
            }
        }
        return node;
    }

    private static void Click(string path)
    {
        Transform node = Node(path);
        if (node == null)
        {
            return;
        }
        try
        {
            node.gameObject.SendMessage("OnClick");
        }
        catch (TargetInvocationException e)
        {
            Debug.LogError(e.InnerException.ToString());
        }
    }

    private static Transform Find(Transform parent, string part)
    {
        int bracket = part.IndexOf('[');
        string name = bracket < 0 ? part : part.Substring(0, bracket);
        int wanted = bracket < 0 ? 0 : int.Parse(part.Substring(bracket + 1).TrimEnd(']'));
        int count = parent == null ? PlayerLoop.Roots.Count : parent.childCount;
        for (int i = 0; i < count; i++)
        {
            Transform child = parent == null ? PlayerLoop.Roots[i].transform : parent.GetChild(i);
            if (child.name == name && wanted-- == 0)
            {
                return child;
            }
        }
        return null;
    }
}
