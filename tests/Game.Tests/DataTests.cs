/*
 * Checks how start-up reacts to corrupt data and how the name filter behaves. Each broken case
 * copies the shipped resources under a new name and edits one table. It points the loader at the
 * copy and runs CGameWorld.GetApp().Init() with standard error captured. The root and error stream
 * are then restored for the next case.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("4 data")]
public class DataTests
{
    readonly GameSession m_game;
    /// <summary>
    /// Static counter that makes each copy's folder name unique: broken1, broken2, and so on.
    /// </summary>
    static int s_copies;

    public DataTests()
    {
        m_game = GameSession.Start();
    }

    /// <summary>CGameWorld.Init over a copy of the shipped data with one table changed; what it logged.</summary>
    bool InitWith(string table, Func<string, string> change, out string log)
    {
        string root = GameSession.CopyResources(m_game.ResourcesRoot, "broken" + ++s_copies);
        string file = Path.Combine(root, "otherdata", "attrres", table + ".txt");
        File.WriteAllText(file, change(File.ReadAllText(file)));
        StringWriter output = new StringWriter();
        TextWriter oldErr = Console.Error;
        // Standard error is redirected so the test can read the init error message.
        Console.SetError(output);
        PlayerLoopHost.ResourcesRoot = root;
        try
        {
            return CGameWorld.GetApp().Init();
        }
        finally
        {
            PlayerLoopHost.ResourcesRoot = m_game.ResourcesRoot;
            Console.SetError(oldErr);
            log = output.ToString();
        }
    }

    [Fact]
    public void Init_FailsOnABadNumberAMissingKeywordOrAShortRow()
    {
        string log;
        // Turns a number ending a row into the word three, which cannot be parsed.
        Assert.False(InitWith("forbid_name", text => text.Replace("3\n", "three\n"), out log));
        Assert.Contains("ForbidName init error.", log);

        Assert.False(InitWith("item/is_weapon", text => text.Replace("yinku", "count"), out log));
        Assert.Contains("ItemManager init error.", log);

        // Replaces row 1004 with a three-column row, leaving it short of fields.
        Assert.False(InitWith("item/is_weapon", text => System.Text.RegularExpressions.Regex.Replace(text, "\n1004\t.*", "\n1004\tSteel Sword\t10"), out log));
        Assert.Contains("ItemManager init error.", log);
    }

    [Fact]
    public void ForbidName_RefusesEmptyAndMatchingNames()
    {
        Assert.False(CForbidName.CheckForbidName(""));
        Assert.False(CForbidName.CheckForbidName("GM_lord"));
        Assert.True(CForbidName.CheckForbidName("lord_gm"));
        Assert.False(CForbidName.CheckNameOk("two words"));
        Assert.True(CForbidName.CheckNameOk("Aster"));
    }
}
