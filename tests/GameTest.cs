using System;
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

    protected static bool shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    protected static string scenes()
    {
        return string.Join(",", Engine.loaded);
    }

    // Plays on from the answer buttons, each answer right or wrong, until the round ends.
    protected void play(bool right)
    {
        while (scenes() == "mainScence" && !shown("win") && !shown("revive") && !shown("failed"))
        {
            wait(0.5f);
            if (shown("buttons"))
            {
                click(answer(text("question")) == right ? "TRUE" : "FALSE");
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
