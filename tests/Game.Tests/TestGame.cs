// 测试用：和宿主程序一样启动游戏（StartGame 场景），每个测试有自己的存档目录
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Wraps one GameHost started at the menu, and collects everything that host prints.
/// </summary>
public class TestGame
{
    public readonly GameHost Host = new GameHost();
    public string Output = "";

    public TestGame(string streamingAssets = null)
    {
        // A new GUID directory per instance keeps save files from leaking between tests.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "campus-test-" + Guid.NewGuid().ToString("N"));
        // Without an argument, the shipped data is read from the StreamingAssets folder beside the
        // test binaries.
        Application.streamingAssetsPath = streamingAssets ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        Frames.errors.Clear();
        // Output starts with the host's startup text, and Play appends to it.
        Output = Host.Start();
    }

    /// <summary>新游戏：菜单里点“开始游戏”，等数据读完</summary>
    public static TestGame NewGame()
    {
        var g = new TestGame();
        // The wait gives the game time to read its data before the caller continues.
        g.Play("call CommonController StartGame", "wait 0.1");
        return g;
    }

    /// <summary>背包里这件物品的数量</summary>
    public static int Count(string item) => Cards.Instance.m_item[ShowUI.Instance.WhatItem(item)].GetNum;

    /// <summary>
    /// First throws if no NPC has that name.
    /// </summary>
    public static Npc Npc(string name) => Cards.Instance.m_npc.First(n => n.m_name == name);

    public string Play(params string[] lines)
    {
        // Runs each script line in order and returns only this batch's output, while Output keeps
        // the full history.
        string o = string.Concat(lines.Select(Host.Run));
        Output += o;
        return o;
    }
}
