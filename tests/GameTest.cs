using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Microsoft.Data.Sqlite;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh: a new data folder, its own game server, the shipped accounts.
public abstract class GameTest
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    // The questions play() was asked, in order.
    protected readonly List<string> asked = new List<string>();

    protected GameTest(int seed = 1)
    {
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        GameKey.apiUrl = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
        free.Stop();
        new GameServer(GameKey.apiUrl);
        Accounts.file = Path.Combine(AppContext.BaseDirectory, "accounts.json");
        UnityEngine.Random.InitState(seed);
        Game.start(data);
    }

    // Starts the game again on saved state that an earlier session left as change makes it.
    protected static void restart(Action<UserHelper> change)
    {
        UserHelper userHelper = new UserHelper();
        userHelper.initUser();
        change(userHelper);
        Game.start(Application.persistentDataPath);
    }

    protected static void restartWithEnergy(int energy)
    {
        restart(userHelper =>
        {
            while (userHelper.getEnergy() > energy)
            {
                userHelper.useEnergy();
            }
        });
    }

    protected static void click(string name)
    {
        Assert.Equal("", Game.click(name));
    }

    protected static void wait(float seconds)
    {
        Game.wait(seconds);
    }

    protected static string text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    protected static string image(string name)
    {
        return GameObject.Find(name).GetComponent<Image>().sprite.name;
    }

    // What billing answers for a paid purchase; only a test makes one.
    protected static void paid(string sku)
    {
        GameObject.Find(sku).SendMessage("buyCallBack", "{\"sku\":\"" + sku + "\"}");
    }

    protected static bool shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string scenes()
    {
        return string.Join(",", Engine.loaded);
    }

    // Plays on, a frame at a time, until the round ends; answers question n of this call right or wrong as
    // rights[n] says (the last one repeats).
    protected void play(params bool[] rights)
    {
        int before = asked.Count;
        for (int i = 0; i < 9000 && scenes() == "mainScence" && !shown("win") && !shown("revive") && !shown("failed"); i++)
        {
            wait(1f / 30);
            if (i % 15 == 14 && shown("buttons"))
            {
                if (text("question") != asked.LastOrDefault())
                {
                    asked.Add(text("question"));
                }
                click(answer(asked.Last()) == rights[Math.Clamp(asked.Count - before, 1, rights.Length) - 1] ? "TRUE" : "FALSE");
            }
        }
    }

    protected bool answer(string question)
    {
        using (SqliteConnection connection = new SqliteConnection("Data Source=" + data + "/word.db"))
        {
            connection.Open();
            SqliteCommand command = new SqliteCommand("SELECT answer FROM word WHERE question = $question", connection);
            command.Parameters.AddWithValue("$question", question);
            return Convert.ToInt32(command.ExecuteScalar()) == 1;
        }
    }
}
