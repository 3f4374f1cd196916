/*
 * Checks the king war result alert shown on entering the game, and the two awards views, entering
 * through Entering.Enter with a state change. Item and Rows render slots and award rows as the
 * sprite name, "x" and the count text, so icons are compared by sprite name.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Xunit;

public class KingWarTests
{
    private const string Alert = "UIRoot/KingWarAlert/window/";
    private const string Grid = "UIRoot/KingWarAwardsShowView/panel/grid";

    [Fact]
    public void EnteringWithAResultOpensTheAlertAndFlowerOpensTheFlowerView()
    {
        // A finals result with rank 2 and a role puts the alert up after entering. Its name,
        // level, rank text, items and head sprite come from that result.
        Entering.Enter(state => state["kingWar"]["result"] =
            JsonMapper.ToObject("{\"rank\": 2, \"role\": {\"id\": 20003, \"name\": \"Cyra\", \"lvl\": 58, \"job\": 3}}"));
        Game.RunUntil(() => GameObject.Find("UIRoot/KingWarAlert") != null, "the king war alert");
        Assert.Equal("Cyra", Game.Text(Alert + "name"));
        Assert.Equal("58", Game.Text(Alert + "head/lv"));
        Assert.Equal("[FFFFFF]Finals: [-][FED600]Runner-up[-]", Game.Text(Alert + "rank"));
        Assert.Equal("100001x150", Item(Alert + "item1"));
        Assert.Equal("200010x3", Item(Alert + "item2"));
        Assert.Equal("head_3", Game.Find<UISprite>(Alert + "head/icon").spriteName);

        // The flower button closes the alert and opens FlowerView aimed at the result's role id.
        Game.Click(Alert + "btn_flower");
        Game.RunUntil(() => Entering.Shown("UIRoot/FlowerView"), "the flower view");
        Assert.Equal("Send flowers to role 20003", Game.Text("UIRoot/FlowerView/target"));
        Assert.Null(GameObject.Find("UIRoot/KingWarAlert"));
        Game.Click("UIRoot/FlowerView/btn_close");

        // Entering again with the default state shows no alert.
        Entering.Enter(null);
        Assert.Null(GameObject.Find("UIRoot/KingWarAlert"));
    }

    [Fact]
    public void AwardsViewsListEveryRowAndMarkTheRoleRank()
    {
        Entering.Enter(state =>
        {
            // First-round phase 2 and finals rank 5 decide which row of each view is marked
            // (mine).
            state["kingWar"]["primaryPhase"] = 2;
            state["kingWar"]["finalsRank"] = 5;
        });
        Game.Click("UIRoot/MainInterfaceView/btn_kingwar_initial");
        Game.RunUntil(() => GameObject.Find(Grid) != null, "the first round awards");
        Assert.Equal("First Round Rewards", Game.Text("UIRoot/KingWarAwardsShowView/title"));
        Assert.Equal("My phase: Phase 2", Game.Text("UIRoot/KingWarAwardsShowView/lab_myRank"));
        Assert.Equal(new string[]
        {
            "Phase 1: 100001x500 200006x5 200016x2", "Phase 2 (mine): 100001x400 200007x4 200016x",
            "Phase 3: 100001x300 200008x3", "Phase 4: 100001x200 200009x2", "Phase 5: 100001x150 200013x",
            "Other phases: 100001x50",
        }, Rows());
        Game.Click("UIRoot/KingWarAwardsShowView/btn_close");

        Game.Click("UIRoot/MainInterfaceView/btn_kingwar_finals");
        Game.RunUntil(() => GameObject.Find(Grid) != null, "the finals awards");
        Assert.Equal("Finals Rewards", Game.Text("UIRoot/KingWarAwardsShowView/title"));
        // Rank 5 marks the 5th to 8th place row. The first three rows show a sprite name instead
        // of words.
        Assert.Equal(new string[]
        {
            "rank_1: 100001x1000 200001x10 200020x5", "rank_2: 100001x800 200002x8 200019x3", "rank_3: 100001x600 200003x6",
            "Fourth place: 100001x400 200004x4", "5th to 8th place (mine): 100001x300 200005x3", "Other places: 100001x100",
        }, Rows());
        Game.Click("UIRoot/KingWarAwardsShowView/btn_close");
    }

    /// <summary>An item slot: icon and count.</summary>
    private static string Item(string path)
    {
        return Game.Find<UISprite>(path + "/icon").spriteName + "x" + Game.Text(path + "/count");
    }

    /// <summary>Each row: medal or words, the mark, the rewards.</summary>
    private static List<string> Rows()
    {
        List<string> rows = new List<string>();
        foreach (Transform row in Game.Rows<Transform>(Grid))
        {
            GameObject icon = row.Find("icon").gameObject;
            // A row shows its icon's sprite name when the icon is active, else its label's words.
            string text = icon.activeSelf ? icon.GetComponent<UISprite>().spriteName : row.Find("label").GetComponent<UILabel>().text;
            text += row.Find("select").gameObject.activeSelf ? " (mine):" : ":";
            // Only active item slots count. A blank count label leaves nothing after "x", as in
            // "200016x".
            foreach (Transform item in row.Find("items"))
            {
                if (item.gameObject.activeSelf)
                {
                    text += " " + item.Find("icon").GetComponent<UISprite>().spriteName + "x" + item.Find("count").GetComponent<UILabel>().text;
                }
            }
            rows.Add(text);
        }
        return rows;
    }
}
