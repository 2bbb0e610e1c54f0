/*
 * Checks the pages shown after a round: the failed and success share pages, the shared picture and
 * the answer page, and sign-in and play again from those pages. loseTheRound sets the energy
 * first. The energy left then decides whether play again starts a round or opens the energy
 * overlay.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ShareTests : GameTest
{
    private void loseTheRound(int energy)
    {
        // With 1 energy the round leaves none; with 2 it leaves one.
        restartWithEnergy(energy);
        click("play");
        play(false);
        click("reviveClose");
        Assert.Equal("shareFailedScence", scenes());
    }

    [Fact]
    public void shareFailedCountsTheLossAndSignsInWithFacebookFromThePage()
    {
        loseTheRound(1);
        UserHelper userHelper = new UserHelper();
        Assert.Equal((1, 0), (userHelper.getAllGameCount(), userHelper.getWinGameCount()));
        // The failed page shows the question the player lost on.
        Assert.Equal(asked.Last(), text("question"));
        click("facebook");
        // Signing in from the page hides the sign-in row and stays on the page.
        Assert.False(shown("signInRow"));
        Assert.False(shown("loading"));
        Assert.True(userHelper.isLogin());
        click("playAgain");
        Assert.Equal("shareFailedScence,EnergyScence", scenes());
        click("closeEnergy");
        click("home");
        Assert.Equal("startScence", scenes());
    }

    [Fact]
    public void shareFailedSignsInWithGoogleAndPlaysAgainWithTheLastEnergy()
    {
        loseTheRound(2);
        click("google");
        Assert.False(shown("signInRow"));
        Assert.True(new UserHelper().isLogin());
        click("playAgain");
        Assert.Equal("mainScence", scenes());
    }

    [Fact]
    public void sharingTheLossHandsAPictureToThePhoneThenShowsTheAnswer()
    {
        loseTheRound(1);
        string question = text("question");
        click("share");
        wait(0.1f);
        // Sharing writes one PNG into the data folder's shareImg before it moves to the answer
        // page.
        Assert.Single(Directory.GetFiles(data + "/shareImg", "*.png"));
        Assert.Equal("ShareBackScence", scenes());
        Assert.Equal(question, text("question"));
        // The answer line starts with the bank's truth for that question.
        Assert.StartsWith(answer(question) ? "The answer is TRUE. " : "The answer is FALSE. ", text("answer"));
        click("playAgain");
        Assert.Equal("ShareBackScence,EnergyScence", scenes());
        click("closeEnergy");
        click("home");
        Assert.Equal("startScence", scenes());
    }

    [Fact]
    public void shareSuccessShowsTheGamesQuestionsAndTheSignedInPlayerThenPlaysAgainWithTheLastEnergy()
    {
        restartWithEnergy(2);
        click("signIn");
        click("facebook");
        click("play");
        play(true);
        wait(12);
        Assert.Equal("shareSuccessScence", scenes());
        // A round of five questions picks the five-question background.
        Assert.Equal("Pic/share-success-BG-5", image("bg"));
        // The slots show the round's questions in the order they were asked.
        Assert.Equal(asked, Enumerable.Range(1, 5).Select(i => text("question" + i)));
        Assert.Equal("Alex Rivers", text("name"));
        Assert.True(shown("photo"));
        click("share");
        wait(0.1f);
        Assert.Single(Directory.GetFiles(data + "/shareImg", "*.png"));
        click("playAgain");
        Assert.Equal("mainScence", scenes());
    }

    [Fact]
    public void shareSuccessLaysOutThreeOrFourQuestions()
    {
        foreach (int count in new[] { 3, 4 })
        {
            restart(userHelper => userHelper.setQeustionCount(count));
            SceneManager.LoadScene("shareSuccessScence");
            wait(0.1f);
            Assert.Equal("Pic/share-success-BG-" + count, image("bg"));
            // Only as many of the five slots as there are questions are shown.
            Assert.Equal(count, Enumerable.Range(1, 5).Count(i => shown("question" + i)));
        }
        click("home");
        Assert.Equal("startScence", scenes());
    }

    [Fact]
    public void shareBackTellsWhetherTheAnswerWasTrueOrFalse()
    {
        foreach (int result in new[] { 1, 0 })
        {
            restart(userHelper => PlayerPrefs.SetInt(GameKey.failedQuestionResult, result));
            SceneManager.LoadScene("ShareBackScence");
            wait(0.1f);
            // A result of 1 gives the TRUE text and image, and 0 gives the FALSE ones.
            Assert.Equal(result == 1 ? ("The answer is TRUE.", "Pic/share-back-true") : ("The answer is FALSE.", "Pic/share-back-wrong"), (text("answer"), image("result")));
        }
        // Using four energy leaves one of the five, enough for play again to start a round.
        for (int i = 0; i < 4; i++)
        {
            new UserHelper().useEnergy();
        }
        click("playAgain");
        Assert.Equal("mainScence", scenes());
    }
}
