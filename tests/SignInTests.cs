using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SignInTests : GameTest
{
    private static string photo()
    {
        return GameObject.Find("photo").GetComponent<Image>().sprite.name;
    }

    [Fact]
    public void facebookSignInShowsTheAccountThenTheSameButtonOpensTheProfile()
    {
        click("signIn");
        click("facebook");
        wait(0.1f);
        Assert.Equal("startScence", scenes());
        Assert.Equal(("Alex Rivers", "photo.png"), (text("name"), photo()));
        Assert.Single(Directory.GetFiles(data + "/ImageCache"));
        Game.start(data);
        Assert.Equal("Alex Rivers", text("name"));
        Assert.True(shown("photo"));
        click("signIn");
        Assert.Equal("playerInfoScence", scenes());
    }

    [Fact]
    public void googleSignInOnANewPhoneBringsBackTheAccountAndDropsALockedCharacter()
    {
        click("signIn");
        click("google");
        wait(0.1f);
        Assert.Equal(("Sam Lake", "photo.png"), (text("name"), photo()));
        click("play");
        play(true);
        wait(12);
        int coins = new UserHelper().getCoins();
        Assert.True(coins > 50);

        Application.persistentDataPath = data + "/phone2";
        restart(userHelper =>
        {
            userHelper.addUnlockPlayer("art");
            userHelper.setUserTag("art");
        });
        Assert.Equal(("0", "Artist"), (text("coins"), text("character")));
        click("signIn");
        click("google");
        Assert.Equal((coins.ToString(), "Rookie", "Sam Lake"), (text("coins"), text("character"), text("name")));
        Assert.Contains("main_player_normal(Clone)", Game.show());
        Assert.DoesNotContain("main_player_art(Clone)", Game.show());
    }

    [Fact]
    public void signInWithNoFacebookAccountIsCancelledAndTheCoverGoesAway()
    {
        Accounts.file = data + "/accounts.json";
        File.WriteAllText(Accounts.file, "{}");
        click("signIn");
        click("facebook");
        Assert.Equal("startScence,loginScence", scenes());
        Assert.False(shown("loading"));
        Assert.False(new UserHelper().isLogin());
        click("closeLogin");
        Assert.Equal("startScence", scenes());
    }

    [Fact]
    public void profileShowsTheAnswersRoundsAndRadarOfASignedInPlayer()
    {
        click("signIn");
        click("facebook");
        click("play");
        play(true);
        wait(12);
        click("home");
        click("signIn");
        wait(0.1f);
        Assert.Equal("playerInfoScence", scenes());
        AnswerVo[] answers = new UserHelper().getAnswers();
        int answered = answers.Sum(vo => vo.winCount);
        Assert.True(answered > 0);
        Assert.Equal(("Answer " + answered, "Correct " + answered), (text("answer"), text("correct")));
        Assert.Equal(("1", "1", "0", "100%"), (text("rounds"), text("win"), text("lost"), text("victories")));
        Assert.Equal("Alex Rivers", text("name"));
        Assert.True(shown("photo"));
        // Each line starts at a type's point: 1.6 from the centre when all its answers were right, 0.4 when none was asked.
        LineRenderer[] lines = Engine.objects.Select(o => o.GetComponent<LineRenderer>()).Where(line => line != null).ToArray();
        Assert.Equal(6, lines.Length);
        for (int i = 0; i < 6; i++)
        {
            Vector3 point = lines[i].positions[0];
            Assert.Equal(answers[i].winCount > 0 ? 1.6 : 0.4, Math.Sqrt(point.x * point.x + (point.y + 0.3) * (point.y + 0.3)), 3);
        }
        click("home");
        Assert.Equal("startScence", scenes());
    }
}
