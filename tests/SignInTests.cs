/*
 * Checks sign-in against the accounts in accounts.json, which the test's GameServer serves. It
 * covers the shown name and cached photo, the profile page, getting an account back in a new save,
 * and failure when the account or the server is missing.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SignInTests : GameTest
{
    [Fact]
    public void facebookSignInShowsTheAccountThenTheSameButtonOpensTheProfile()
    {
        click("signIn");
        click("facebook");
        wait(0.1f);
        Assert.Equal("startScence", scenes());
        Assert.Equal(("Alex Rivers", "photo.png"), (text("name"), image("photo")));
        // The photo is kept as one file in ImageCache.
        Assert.Single(Directory.GetFiles(data + "/ImageCache"));
        Game.start(data);
        Assert.Equal("Alex Rivers", text("name"));
        Assert.True(shown("photo"));
        // Once the player is signed in, the same button opens the profile, not the login page.
        click("signIn");
        Assert.Equal("playerInfoScence", scenes());
    }

    [Fact]
    public void googleSignInOnANewPhoneBringsBackTheAccountAndDropsALockedCharacter()
    {
        click("signIn");
        click("google");
        wait(0.1f);
        Assert.Equal(("Sam Lake", "photo.png"), (text("name"), image("photo")));
        click("play");
        play(true);
        wait(12);
        int coins = new UserHelper().getCoins();
        // A win saves the 50 bonus plus 10 per right answer, so more than 50.
        Assert.True(coins > 50);

        // With another data path, the restart begins from an empty save.
        Application.persistentDataPath = data + "/phone2";
        restart(userHelper =>
        {
            userHelper.addUnlockPlayer("art");
            userHelper.setUserTag("art");
        });
        Assert.Equal(("0", "Artist"), (text("coins"), text("character")));
        click("signIn");
        click("google");
        // Signing in brings back the account's coins; art, unlocked only in this save, is replaced
        // by the default character.
        Assert.Equal((coins.ToString(), "Rookie", "Sam Lake"), (text("coins"), text("character"), text("name")));
        Assert.Contains("main_player_normal(Clone)", Game.show());
        Assert.DoesNotContain("main_player_art(Clone)", Game.show());
    }

    [Fact]
    public void signInWithNoFacebookAccountOrNoServerLeavesThePlayerSignedOutAndTheGameGoesOn()
    {
        Accounts.file = data + "/accounts.json";
        File.WriteAllText(Accounts.file, "{}");
        click("signIn");
        click("facebook");
        // With no accounts in the file, sign-in fails and the login page stays open without a
        // loading spinner.
        Assert.Equal("startScence,loginScence", scenes());
        Assert.False(shown("loading"));
        Assert.False(new UserHelper().isLogin());
        click("closeLogin");
        Assert.Equal("startScence", scenes());

        Accounts.file = Path.Combine(AppContext.BaseDirectory, "accounts.json");
        // Nothing listens on port 1, so sign-in closes the login page and leaves the player signed
        // out; the next press opens it again.
        GameKey.apiUrl = "http://127.0.0.1:1/";
        click("signIn");
        click("facebook");
        Assert.Equal("startScence", scenes());
        Assert.False(new UserHelper().isLogin());
        click("signIn");
        Assert.Equal("startScence,loginScence", scenes());
        click("closeLogin");
        click("play");
        Assert.Equal("mainScence", scenes());
    }

    [Fact]
    public void profileShowsTheAnswersRoundsAndRadarOfASignedInPlayer()
    {
        click("signIn");
        click("facebook");
        click("signIn");
        // A new profile shows no answers, no rounds and a 0% win rate.
        Assert.Equal(("Answer 0", "0", "0%"), (text("answer"), text("rounds"), text("victories")));
        click("home");
        click("play");
        play(true, false);
        click("reviveClose");
        click("failedNext");
        click("playAgain");
        play(true);
        wait(12);
        click("home");
        click("signIn");
        wait(0.1f);
        Assert.Equal("playerInfoScence", scenes());
        AnswerVo[] answers = new UserHelper().getAnswers();
        Assert.Equal(("Answer " + asked.Count, "Correct " + (asked.Count - 1)), (text("answer"), text("correct")));
        // One win and one loss make two rounds and a 50% win rate; only the one wrong answer is
        // left out of correct.
        Assert.Equal(("2", "1", "1", "50%"), (text("rounds"), text("win"), text("lost"), text("victories")));
        Assert.Equal("Alex Rivers", text("name"));
        Assert.True(shown("photo"));
        // Each line starts at a type's point, 0.4 from the centre plus 1.2 times the share of its answers that were right.
        LineRenderer[] lines = Engine.objects.Select(o => o.GetComponent<LineRenderer>()).Where(line => line != null).ToArray();
        Assert.Equal(6, lines.Length);
        for (int i = 0; i < 6; i++)
        {
            Vector3 point = lines[i].positions[0];
            int count = answers[i].winCount + answers[i].wrongCount;
            // A type with 3 right of 4 puts the point 0.4 + 0.9 = 1.3 from the centre at (0,
            // -0.3), and a type with no answers sits at 0.4; the check compares to three decimals.
            Assert.Equal(0.4 + (count > 0 ? 1.2 * answers[i].winCount / count : 0), Math.Sqrt(point.x * point.x + (point.y + 0.3) * (point.y + 0.3)), 3);
        }
        click("home");
        Assert.Equal("startScence", scenes());
    }
}
