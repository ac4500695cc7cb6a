/*
 * Checks a run from start to end through the built scene: Play and the splash before the starting
 * tap, steering, score and best score, shields and health, deaths with leaderboard and ads,
 * collectibles, big waves, enemy sprite flips and the back key. Where the board or saved scores
 * matter, a test sets PlayerPrefs before Launch. It then acts through buttons, Touch, Escape and
 * direct moves of objects. Results are read from the game state, UI texts and bars, animator
 * triggers and the stubbed services.
 */
using System.Linq;
using Com.ZenveTro.MMMFinger;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
    [Fact]
    public void PlayWaitsForTheSplashAndATapOffTheButtonsStartsTheRun()
    {
        // Storing 2 under the wooden board's key gives the run that board, as the shield asserts
        // below show.
        PlayerPrefs.SetInt(SurfBoards.SB_WOODEN, 2);
        Launch();
        Press("Play");
        // Play alone only moves to WAIT; the splash appears between 1.9 and 2.1 seconds and is
        // gone a second later.
        Assert.Equal(GAMESTATE.WAIT, Game.GameState);
        Assert.True(UI.mainMenuContainer.GetBool("GameStartSmallScreen"));
        Run(1.9f);
        Assert.False(Player.splashEffectAnim.gameObject.activeSelf);
        Run(0.2f);
        Assert.True(Player.splashEffectAnim.gameObject.activeSelf);
        Assert.True(Player.tutorialAnim.gameObject.activeSelf);
        Assert.True(Game.soundSplash.isPlaying);
        // The wooden board is a pre-shielder.
        Assert.Equal(1, Player.shieldCount);
        Assert.True(UI.ShieldBar[0].activeSelf);
        Run(1f);
        Assert.False(Player.splashEffectAnim.gameObject.activeSelf);

        // This touch leaves the state at WAIT; the finger is then lifted for a frame so the touch
        // at (540, 400) is a new tap, and that tap starts PLAY.
        Touch(540f, 960f);
        Run(0.2f);
        Assert.Equal(GAMESTATE.WAIT, Game.GameState);
        Input.mouseHeld = false;
        Run(Frame);
        Touch(540f, 400f);
        Run(0.2f);
        Assert.Equal(GAMESTATE.PLAY, Game.GameState);
        Assert.True(Game.soundPlay.isPlaying);
        Assert.False(Player.tutorialAnim.gameObject.activeSelf);
    }

    [Fact]
    public void TheBoardFollowsTheFingerWithinTheEdgesAndTilts()
    {
        Launch();
        StartRun();
        // StartRun's default touch at x 540, half of a 1080-pixel width, leaves the board at x 0.
        Assert.Equal(0f, Board.x, 3);
        Animator board = Player.movableSurfBoardAnim;

        // A touch at the right edge moves the board past x 1 within 0.1 s and sets Right; after a
        // second it rests at the limit, x 5, with Idle set in place of Right.
        Touch(1080f, 400f);
        Run(0.1f);
        Assert.True(Board.x > 1f);
        Assert.True(board.IsTriggerSet("Right"));
        Run(1f);
        Assert.Equal(5f, Board.x);
        Assert.True(board.IsTriggerSet("Idle"));
        Assert.False(board.IsTriggerSet("Right"));

        Touch(0f, 400f);
        Run(0.1f);
        Assert.True(board.IsTriggerSet("Left"));
        Run(1f);
        Assert.Equal(-5f, Board.x);
    }

    [Fact]
    public void TheDistanceIsTheScoreAndTheBestChangesOnlyWhenBeaten()
    {
        // A saved best of 1000 is more than a 2-second run reaches, so the best must stay.
        PlayerPrefs.SetFloat(Constants.BEST_SCORE, 1000f);
        Launch();
        StartRun();
        Run(2f);
        // The score text is the distance rounded to a whole number, with no decimals.
        float score = Mathf.Round(Game.MovedDistance);
        Assert.True(score > 10f);
        Assert.Equal(score + "", UI.scoreInGameText.text);
        Player.Die();
        Assert.Equal(score, PlayerPrefs.GetFloat(Constants.LAST_SCORE));
        Assert.Equal(1000f, PlayerPrefs.GetFloat(Constants.BEST_SCORE));
        Assert.Equal(score + "", UI.scoreTextGameOver.text);
        Assert.Equal("1000", UI.bestScoreTextGameOver.text);
        Assert.Equal("BEST\n1000", UI.bestScoreTextMainMenu.text);

        // With the best one under the first score, a second 2-second run, expected to reach the
        // same score, beats it and becomes the best.
        PlayerPrefs.SetFloat(Constants.BEST_SCORE, score - 1f);
        Escape();
        StartRun();
        Run(2f);
        Player.Die();
        Assert.Equal(score, PlayerPrefs.GetFloat(Constants.BEST_SCORE));
        Assert.Equal("BEST\n" + score, UI.bestScoreTextMainMenu.text);
    }

    [Fact]
    public void AShieldTakesTheFirstHitThenHealthAndItsBarsGo()
    {
        PlayerPrefs.SetInt(SurfBoards.SB_WOODEN, 2);
        Launch();
        StartRun();
        // An enemy spawned on the board hits it on the next frame; the shield takes the hit, so
        // health stays 3 and the shield's bar and effect go off.
        Spawn(Game.enemies[0], Board);
        Run(Frame);
        Assert.Equal(3, Player.health);
        Assert.Equal(0, Player.shieldCount);
        Assert.False(Player.shield);
        Assert.False(UI.ShieldBar[0].activeSelf);
        Assert.False(Player.shieldEffect.activeSelf);
        Assert.True(Game.soundImpact.isPlaying);

        // A mine then takes one health, hiding health bar 2 and playing the board's explosion.
        Spawn(MinesSpawning.Instance.ExplosiveMine, Board);
        Run(Frame);
        Assert.Equal(2, Player.health);
        Assert.False(UI.HealthBar[2].activeSelf);
        Assert.True(UI.HealthBar[1].activeSelf);
        Animator explosion = Player.controlledSB.GetComponent<IndvSurfBoard>().ExplosionAnim;
        Assert.True(explosion.gameObject.activeSelf);
        Assert.True(explosion.IsTriggerSet("Explotion"));
        Assert.True(Game.soundExplosion.isPlaying);

        // A cannonball takes a second health, leaving 1, and the run is still in PLAY.
        Spawn(PirateShipBehaviour.Instance.cannonBall, Board);
        Run(Frame);
        Assert.Equal(1, Player.health);
        Assert.False(UI.HealthBar[1].activeSelf);
        Assert.Equal(GAMESTATE.PLAY, Game.GameState);
    }

    [Fact]
    public void TheLastHitEndsTheRunAndEverySecondDeathShowsAnInterstitial()
    {
        Launch();
        // Two deaths in one launch: no interstitial after the first, one after the second.
        for (int death = 1; death <= 2; death++)
        {
            StartRun();
            // Mines are started before the hit, so the empty mine check below shows the death
            // removes them.
            MinesSpawning.Instance.MinesInit();
            Player.health = 1;
            GameObject shark = Spawn(Game.enemies[0], Board);
            Run(Frame);
            Assert.Equal(GAMESTATE.OVER, Game.GameState);
            Assert.True(Game.soundDie.isPlaying);
            Assert.False(Game.soundPlay.isPlaying);
            Assert.True(UI.gameOverContainer.gameObject.activeSelf);
            Assert.True(Player.deadAnim.GetBool("Die"));
            // The leaderboard receives UI.score as a long, under this board name.
            Assert.Equal(("android_score_leaderboard", (long)UI.score), Social.reported.Last());
            Assert.Empty(All<IndvMineBehaviour>());
            Assert.Equal(death - 1, Services.Ads.shown);
            // The shark is removed and two seconds pass before Escape resets the round for the
            // next loop.
            UnityEngine.Object.Destroy(shark);
            Run(2f);
            Escape();
        }
    }

    [Fact]
    public void CollectiblesGiveCoinsAndShieldsUpToTheBoardsMaximum()
    {
        // From 10 saved coins: treasure adds 5, a starfish 1 and a shield none.
        PlayerPrefs.SetInt(Constants.COIN_AMOUNT, 10);
        Launch();
        StartRun();
        Collectible treasure = Collect(c => c.treasure);
        Assert.Equal(15, Coins);
        Assert.Equal(" 15", UI.collectibleScoreText.text);
        Assert.Equal("+5", treasure.scoreText.text);
        Assert.True(treasure.collectEffectScript.gameObject.activeSelf);
        Assert.True(Game.soundCollect.isPlaying);

        Collect(c => c.starfish);
        Assert.Equal(16, Coins);
        Collect(c => c.shield);
        // Two shields give only one, the default board's maximum, so the second bar stays off.
        Collect(c => c.shield);
        Assert.Equal(16, Coins);
        Assert.Equal(1, Player.shieldCount);
        Assert.True(Player.shield);
        Assert.True(UI.ShieldBar[0].activeSelf);
        Assert.False(UI.ShieldBar[1].activeSelf);
        Run(1f);
        Assert.False(treasure.collectEffectScript.gameObject.activeSelf);
    }

    [Fact]
    public void WithoutPowerUpsEveryCollectibleIsAStarfish()
    {
        Launch();
        // With powerUp off, each of five spawns must show the starfish sprite and fire ToStar.
        Game.powerUp = false;
        for (int i = 0; i < 5; i++)
        {
            Collectible item = Spawn(Game.collectible, new Vector3(0f, 8f, 0f)).GetComponent<Collectible>();
            Run(Frame);
            Assert.Same(item.starfish, item.collectiblePrefab.sprite);
            Assert.True(item.collectiblePrefabAnim.IsTriggerSet("ToStar"));
        }
    }

    Collectible Collect(System.Func<Collectible, Sprite> kind)
    {
        Collectible item = Spawn(Game.collectible, new Vector3(0f, 8f, 0f)).GetComponent<Collectible>();
        Run(Frame);
        // The first frame lets the collectible pick its own sprite; the wanted kind is set after
        // it, so that kind is what the hit on the board counts.
        item.collectiblePrefab.sprite = kind(item);
        item.transform.position = Board;
        Run(Frame);
        return item;
    }

    [Theory]
    [InlineData(SurfBoards.SB_SWRDFSH, 6f)]
    [InlineData("defaultSB", 2f)]
    public void ABigWaveDriftsTheBoardThenItCatchesUpAtThePostWaveSpeed(string board, float speed)
    {
        // The theory's speeds: 6 after a wave for the swordfish board, 2 for the default.
        PlayerPrefs.SetInt(board, 2);
        Launch();
        StartRun();
        Transform wave = Player.randomBigWave.transform;
        Touch(600f, 400f);
        // A wave on the board sets waveTrigger; in half a second the board drifts left and down by
        // more than 0.4 each way.
        wave.position = Board;
        Run(Frame);
        Assert.True(Player.waveTrigger);
        Vector3 before = Board;
        Run(0.5f);
        Assert.True(Board.x < before.x - 0.4f && Board.y < before.y - 0.4f);

        // Moving the wave up to y 30 ends the drift within 0.2 s.
        wave.position = new Vector3(0f, 30f, 0f);
        Run(0.2f);
        Assert.False(Player.waveTrigger);
        // The finger's world point, raised 0.8 and with z moved by 10, is the point the test takes
        // as the board's target; one frame must shrink the gap to 1 − speed/60 of itself, so speed
        // 6 leaves 0.9 of it.
        Vector3 finger = Camera.main.ScreenToWorldPoint(Input.mousePosition) + new Vector3(0f, 0.8f, 10f);
        float gap = (finger - Board).magnitude;
        Run(Frame);
        Assert.Equal(gap * (1f - speed / 60f), (finger - Board).magnitude, 4);
    }

    [Theory]
    [InlineData("Shark", 0, 8.5f)]
    [InlineData("Stingray", 6, -8.5f)]
    [InlineData("DeepSharkL", 1, 6f)]
    public void EnemySpritesFlipAtTheEdgeThresholds(string tag, int sprite, float flippedAt)
    {
        Launch();
        GameObject enemy = Spawn(Game.enemies.Single(e => e.tag == tag), new Vector3(flippedAt, 0f, 0f));
        Transform flipped = enemy.GetComponent<EnemyAnimationController>().sprite[sprite].transform;
        Run(Frame);
        // The sprite flips to −1 at the threshold, stays flipped at x 0 and turns back only at 1.5
        // times the threshold on the other side, −12.75 for the shark.
        Assert.Equal(-1f, flipped.localScale.x);
        enemy.transform.position = new Vector3(0f, 0f, 0f);
        Run(Frame);
        Assert.Equal(-1f, flipped.localScale.x);
        enemy.transform.position = new Vector3(-1.5f * flippedAt, 0f, 0f);
        Run(Frame);
        Assert.Equal(1f, flipped.localScale.x);
    }

    [Fact]
    public void TheBackKeyLeavesTheShopQuitsFromTheMenuAndResetsAWaitOrAnEndedRound()
    {
        Launch();
        // Shop slides the main panel to x −750 within 1.6 s; Escape leaves the shop at once, and
        // the panel is back at 0 after another 1.6 s.
        Press("Shop");
        Run(1.6f);
        Assert.Equal(new Vector2(-750f, 0f), UI.mainMenuPanel.anchoredPosition);
        Escape();
        Assert.False(UI.toShop);
        Run(1.6f);
        Assert.Equal(Vector2.zero, UI.mainMenuPanel.anchoredPosition);
        Assert.False(Application.quitRequested);
        // Escape on the main menu asks the app to quit.
        Escape();
        Assert.True(Application.quitRequested);

        // Escape straight after Play returns to MENU and no tutorial shows later; once the splash
        // has run, Escape hides both splash and tutorial.
        Press("Play");
        Escape();
        Assert.Equal(GAMESTATE.MENU, Game.GameState);
        Run(2.5f);
        Assert.False(Player.tutorialAnim.gameObject.activeSelf);
        Press("Play");
        Run(2.5f);
        Escape();
        Assert.False(Player.splashEffectAnim.gameObject.activeSelf);
        Assert.False(Player.tutorialAnim.gameObject.activeSelf);

        // Starting at x 900 puts the board off centre, so its move back to (0, −5.4) on reset is
        // seen.
        StartRun(900f, 400f);
        Run(1.5f);
        Player.health = 1;
        GameObject shark = Spawn(Game.enemies[0], Board);
        Run(Frame);
        UnityEngine.Object.Destroy(shark);
        // Escape after a death resets distance, health and bars, panels, animator flags, board,
        // score text and every obstacle.
        Escape();
        Assert.Equal(GAMESTATE.MENU, Game.GameState);
        Assert.Equal(0f, Game.MovedDistance);
        Assert.Equal(3, Player.health);
        Assert.All(UI.HealthBar, bar => Assert.True(bar.activeSelf));
        Assert.False(UI.gameOverContainer.gameObject.activeSelf);
        Assert.False(UI.mainMenuContainer.GetBool("GameStartSmallScreen"));
        Assert.False(Player.deadAnim.GetBool("Die"));
        Assert.Equal(new Vector3(0f, -5.4f, 0f), Board);
        Assert.Equal("0", UI.scoreInGameText.text);
        Assert.Equal(0, Obstacles());
    }
}
