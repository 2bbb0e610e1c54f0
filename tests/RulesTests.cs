/*
 * Checks the game's rules through the helper classes without playing a round: character tag types,
 * draws from the question bank, energy refill over time, level progress and coin packs.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests : GameTest
{
    [Fact]
    public void characterTagsHaveTheirTypesAndMatchQuestionsForTheBonus()
    {
        TagKey tagKey = new TagKey();
        // Scenes.characters lists eight tags, and their types are 0 to 7 in that order.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6, 7 }, Scenes.characters.Select(tagKey.getTypeByTag));
        Assert.True(tagKey.isHasType("science", 3));
        Assert.False(tagKey.isHasType("science", 4));
        Assert.True(tagKey.isComType("almighty", 6));
        Assert.True(tagKey.isComType("art", 6));
        Assert.False(tagKey.isComType("art", 3));
        Assert.False(tagKey.isComType("normal", 2));
    }

    [Fact]
    public void questionBankGivesTenUnusedQuestionsAndStartsOverWhenFewerAreLeft()
    {
        DbHelper dbHelper = new DbHelper();
        WordVo[] first = dbHelper.executeQuery();
        // A draw returns ten distinct rows, and each has question or response text.
        Assert.Equal(10, first.Select(vo => vo.rowid).Distinct().Count());
        Assert.All(first, vo => Assert.False(string.IsNullOrEmpty(vo.question + vo.response)));
        foreach (WordVo vo in first)
        {
            dbHelper.updateIsUse(vo.rowid);
        }
        // The bank has fewer than twenty questions, so fewer than ten are left unused: all start over.
        WordVo[] second = dbHelper.executeQuery();
        Assert.Contains(second, vo => first.Any(used => used.rowid == vo.rowid));
        dbHelper.updateIsUse(second[0].rowid);
        for (int i = 0; i < 5; i++)
        {
            // After the start-over, a row marked used again stays out of the next five draws.
            Assert.DoesNotContain(dbHelper.executeQuery(), vo => vo.rowid == second[0].rowid);
        }
    }

    [Fact]
    public void energyComesBackOneEveryFiveMinutesUpToFive()
    {
        UserHelper userHelper = new UserHelper();
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        userHelper.useEnergy();
        userHelper.useEnergy();
        userHelper.useEnergy();
        Assert.Equal(2, userHelper.getEnergy());
        PlayerPrefs.SetInt(GameKey.energyLastTime, now - 650);
        // 650 seconds since the last refill is two whole five-minute steps, so 2 + 2 = 4, with the
        // other 50 seconds counted toward the next step.
        Assert.Equal(4, userHelper.getEnergy());
        Assert.InRange(userHelper.getEnergyLastTimeDif(), 50, 52);
        PlayerPrefs.SetInt(GameKey.energyLastTime, now - 5000);
        // 5000 seconds would be 16 steps, but energy stops at 5.
        Assert.Equal(5, userHelper.getEnergy());
    }

    [Fact]
    public void levelAndProgressFollowTheWins()
    {
        UserHelper userHelper = new UserHelper();
        Assert.Equal((1, "0/1"), (userHelper.getUserLevel(), userHelper.getUserLevelPress()));
        userHelper.addUserWinGameCount();
        // One win gives LV2 at 0/1, two wins LV3 at 0/2, three wins LV3 at 1/2 and eight wins LV5
        // at 1/3, so the steps between levels widen.
        Assert.Equal((2, "0/1"), (userHelper.getUserLevel(), userHelper.getUserLevelPress()));
        userHelper.addUserWinGameCount();
        Assert.Equal((3, "0/2"), (userHelper.getUserLevel(), userHelper.getUserLevelPress()));
        userHelper.addUserWinGameCount();
        Assert.Equal((3, "1/2"), (userHelper.getUserLevel(), userHelper.getUserLevelPress()));
        userHelper.setWinGameCount(8);
        Assert.Equal((5, "1/3"), (userHelper.getUserLevel(), userHelper.getUserLevelPress()));
    }

    [Fact]
    public void coinPacksAddTheirCoinsBySku()
    {
        UserHelper userHelper = new UserHelper();
        int[] added = new[] { "100coins", "500coins", "1000coins", "5000coins", "other" }.Select(sku =>
        {
            int before = userHelper.getCoins();
            userHelper.setCoinsBySku(sku);
            return userHelper.getCoins() - before;
        }).ToArray();
        // Larger packs add extra coins, so 500coins gives 700, and an unknown sku adds nothing.
        Assert.Equal(new[] { 100, 700, 1500, 8000, 0 }, added);
    }
}
