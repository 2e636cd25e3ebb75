// Each test plays the garage through the example's own scene. The engine stand-in keeps static
// state, so these stay in one class, which xunit runs one test at a time.
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class GarageTests
{
    /// <summary>
    /// Found once per test. A test that calls Garage.Load again has to find the new spawner, since
    /// NewScene drops the old one.
    /// </summary>
    readonly CarSpawner spawner;

    /// <summary>
    /// xunit builds a new instance for each test, so this runs before every one. DeleteAll empties
    /// the prefs held in memory before the scene loads.
    /// </summary>
    public GarageTests()
    {
        // Each test starts a fresh game, without the ad manager an earlier one kept.
        Ads kept = Garage.Find<Ads>();
        if (kept != null)
            Object.Destroy(kept.gameObject);
        PlayerPrefs.DeleteAll();
        Garage.Load();
        spawner = Garage.Find<CarSpawner>();
    }

    /// <summary>
    /// Does what the console loop does for one command, without printing, so delayed Invokes have
    /// run before a test asserts.
    /// </summary>
    static string Do(string command)
    {
        string answer = Garage.Command(command);
        Engine.Run();
        return answer;
    }

    GameObject[] Colliders()
    {
        return new[] { spawner.wheelColliderFL, spawner.wheelColliderFR, spawner.wheelColliderRL, spawner.wheelColliderRR };
    }

    [Fact]
    public void OpeningTheGarageOwnsCarZeroThenShowsTheSavedCar()
    {
        // The prefs were just emptied, so loading the garage itself stored car 0 as owned, with
        // its red paint of 0.8.
        Assert.True(PlayerPrefs.HasKey("0_PURCHASED"));
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("CAR_0_COLORR"));
        Assert.Equal("$0", Garage.Find<Money>().moneyText.text);

        // These values are saved before a second Load to check that it restores car 1, its red
        // paint and its ride height.
        PlayerPrefs.SetInt("MONEY", 7000);
        PlayerPrefs.SetInt("CARINDEX", 1);
        PlayerPrefs.SetFloat("CAR_1_COLORR", 0.5f);
        PlayerPrefs.SetFloat("1_RIDEHEIGHT", 0.5f);
        Garage.Load();
        CarSpawner next = Garage.Find<CarSpawner>();
        Assert.Equal(1, next.carIndex);
        Assert.Equal(0.5f, next.cars[1].carColor.GetColor("_Color").r);
        Assert.Equal(0.5f, next.heightSlider.value);
        // A height slider of 0.5 gives each wheel a suspension of 0.14, compared to three decimal
        // places.
        Assert.Equal(0.14f, next.wheelColliderRR.GetComponent<WheelCollider>().suspensionDistance, 3);
        Assert.Equal("Coupe Wheel", next.wheelColliderRR.transform.GetChild(0).gameObject.name);
        Assert.Equal("$7000", Garage.Find<Money>().moneyText.text);
    }

    [Fact]
    public void BrowsingFollowsTheCarAndStopsAtTheEnds()
    {
        // At index 0 the previous car is still car 0, and the owned car shows no buy button.
        Do("click CarSpawner.PreviousCar");
        Assert.Equal(0, spawner.carIndex);
        Assert.False(spawner.purchaseCarButton.activeSelf);

        Do("click CarSpawner.NextCar");
        Assert.Equal("$8000", spawner.carPrice.text);
        Assert.True(spawner.purchaseCarButton.activeSelf);
        // Browsing to an unowned car leaves the saved index at 0; only once car 1 is owned does
        // going back to it save index 1.
        Assert.Equal(0, PlayerPrefs.GetInt("CARINDEX"));

        Do("click CarSpawner.NextCar");
        Do("click CarSpawner.NextCar");
        Assert.Equal(2, spawner.carIndex);
        Assert.Equal("Roadster", spawner.spawnedCar.gameObject.name);

        PlayerPrefs.SetInt("1_PURCHASED", 1);
        Do("click CarSpawner.PreviousCar");
        Assert.Equal(1, PlayerPrefs.GetInt("CARINDEX"));
        Assert.False(spawner.purchaseCarButton.activeSelf);
    }

    [Fact]
    public void BuyingACarPaysForItOrOpensTheStoreAndSavesNothing()
    {
        PlayerPrefs.SetInt("MONEY", 5000);
        Do("click CarSpawner.NextCar");
        // With 5000 against the Coupe's 8000, the purchase opens the store panel, and neither
        // ownership nor balance changes.
        Do("click CarSpawner.PurchaseCar");
        Assert.True(Garage.Find<MainMenu>().iapPanel.activeSelf);
        Assert.False(PlayerPrefs.HasKey("1_PURCHASED"));
        Assert.Equal(5000, PlayerPrefs.GetInt("MONEY"));

        PlayerPrefs.SetInt("MONEY", 10000);
        Do("click CarSpawner.PurchaseCar");
        // With 10000 the purchase succeeds: 10000 - 8000 leaves 2000, and the Coupe becomes the
        // saved car.
        Assert.Equal(2000, PlayerPrefs.GetInt("MONEY"));
        Assert.Equal("$2000", Garage.Find<Money>().moneyText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("CARINDEX"));
        Assert.False(spawner.purchaseCarButton.activeSelf);
    }

    [Fact]
    public void LeavingTheCarListBringsBackTheOwnedCar()
    {
        Do("click CarSpawner.NextCar");
        Do("click CarSpawner.NextCar");
        Transform roadster = spawner.spawnedCar;
        // Leaving the list respawns the saved car 0, and the Roadster left behind equals null
        // because it was destroyed.
        Do("click CarSpawner.BackFromCars");
        Assert.Equal(0, spawner.carIndex);
        Assert.Equal("Hatch", spawner.spawnedCar.gameObject.name);
        Assert.True(roadster == null);
    }

    [Fact]
    public void RideSettingsSetTheWheelsAndStayWithTheirCar()
    {
        Do("slide CarSpawner.heightSlider 0.5");
        Do("slide CarSpawner.camberSlider 0.5");
        Do("slide CarSpawner.offsetSlider 0.5");
        Do("click CarSpawner.SetRideHeight");
        Do("click CarSpawner.SetCamber");
        Do("click CarSpawner.SetOffset");
        // Parameterless calls read the sliders: 0.5 on each gives suspension 0.14, front camber
        // 2.5, rear camber 1 and offset 0.05.
        AssertRide(0.14f, 2.5f, 1f, 0.05f);

        Do("click CarSpawner.SetRideHeight 0.1");
        Do("click CarSpawner.SetCamber 3");
        Do("click CarSpawner.SetOffset 0.2");
        // Given numbers are used as they are, with one camber on all four wheels.
        AssertRide(0.1f, 3f, 3f, 0.2f);

        Do("click CarSpawner.NextCar");
        // The next car starts from suspension 0.2 and zeros. Going back restores car 0's slider
        // settings, not the values clicked with numbers.
        AssertRide(0.2f, 0f, 0f, 0f);
        Assert.Equal(0f, spawner.heightSlider.value);
        Do("click CarSpawner.PreviousCar");
        AssertRide(0.14f, 2.5f, 1f, 0.05f);
        Assert.Equal(0.5f, spawner.camberSlider.value);
    }

    /// <summary>
    /// Colliders come in FL, FR, RL, RR order, so camber is checked per front and rear pair, and
    /// left wheels' center x must be -offset and right wheels' +offset.
    /// </summary>
    void AssertRide(float suspension, float frontCamber, float rearCamber, float offset)
    {
        WheelCollider[] wheels = Colliders().Select(c => c.GetComponent<WheelCollider>()).ToArray();
        Assert.All(wheels, w => Assert.Equal(suspension, w.suspensionDistance, 3));
        Assert.Equal(new[] { frontCamber, frontCamber, rearCamber, rearCamber }, wheels.Select(w => w.GetComponent<RCC_WheelCollider>().camber));
        Assert.Equal(new[] { -offset, offset, -offset, offset }, wheels.Select(w => w.center.x));
    }

    [Fact]
    public void PaintIsKeptOnlyWhenPaidFor()
    {
        // The Coupe's green starts at 0.3. Mixing shows 0.9 on the material at once, but with a
        // balance of 0 the purchase fails: it shows the paint button and saves nothing, so
        // BackFromPaint puts 0.3 back.
        Do("click CarSpawner.NextCar");
        Material paint = spawner.cars[1].carColor;
        Colors colors = Garage.Find<Colors>();
        Do("slide Colors.sliderG 0.9");
        Do("click Colors.MixColor");
        Assert.Equal(0.9f, paint.GetColor("_Color").g);
        Do("click Colors.PurchasePaint");
        Assert.True(colors.purchasePaint.activeSelf);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("CAR_1_COLORG"));
        Do("click Colors.BackFromPaint");
        Assert.Equal(0.3f, paint.GetColor("_Color").g);

        // With 5000 the purchase succeeds and takes the whole 5000; a later mix is dropped on
        // leaving, so the bought 0.9 stays.
        PlayerPrefs.SetInt("MONEY", 5000);
        Do("slide Colors.sliderG 0.9");
        Do("click Colors.MixColor");
        Do("click Colors.PurchasePaint");
        Assert.False(colors.purchasePaint.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("MONEY"));
        Do("slide Colors.sliderG 0.2");
        Do("click Colors.MixColor");
        Do("click Colors.BackFromPaint");
        Assert.Equal(0.9f, paint.GetColor("_Color").g);
    }

    [Fact]
    public void RaceEarningsAreDoubledByChartboostThenUnityAdsThenOnceByTheGrant()
    {
        Garage.Load(); // the scene loaded again, as on a return to the menu
        ScoreListener score = Garage.Find<ScoreListener>();
        // AddMoney adds the race's 12000 to a balance of 0.
        Do("click ScoreListener.AddMoney");
        Assert.Equal(12000, PlayerPrefs.GetInt("MONEY"));

        // The first double comes from Chartboost, since Unity Ads is still ready afterwards. It
        // adds another 12000, shows the new total and hides the double button.
        Do("click Ads.CacheRewarded");
        Do("click Ads.ShowRewarededVideo");
        Assert.Equal(24000, PlayerPrefs.GetInt("MONEY"));
        Assert.Equal("24000", score.moneyEarned.text);
        Assert.False(score.doubleButton.activeSelf);
        Assert.True(Advertisement.IsReady());

        Do("click Ads.ShowRewarededVideo");
        Assert.Equal(36000, PlayerPrefs.GetInt("MONEY"));
        Assert.False(Advertisement.IsReady());

        // With both videos spent, HasRewardedVideo still answers True once, and after that double
        // it answers False.
        Assert.Equal("returned True", Do("click Ads.HasRewardedVideo"));
        Do("click Ads.ShowRewarededVideo");
        Assert.Equal(48000, PlayerPrefs.GetInt("MONEY"));
        Assert.Equal("returned False", Do("click Ads.HasRewardedVideo"));
    }

    [Fact]
    public void InterstitialsComeFromChartboostThenAdMobThenNone()
    {
        // Chartboost's cached interstitial goes first, then AdMob's, then none is left until Cache
        // readies them again.
        Assert.Equal("returned True", Do("click Ads.ShowAd"));
        Assert.False(Chartboost.hasInterstitial(CBLocation.HomeScreen));
        Assert.Equal("returned True", Do("click Ads.ShowAd"));
        Assert.Equal("returned False", Do("click Ads.ShowAd"));
        Do("click Ads.Cache");
        Assert.Equal("returned True", Do("click Ads.ShowAd"));
    }

    [Fact]
    public void EachSpawnedCarGetsItsOwnWheels()
    {
        Do("click CarSpawner.NextCar");
        foreach (GameObject collider in Colliders())
        {
            // Exactly one wheel each, the Coupe's.
            Assert.Equal(1, collider.transform.childCount);
            Assert.Equal("Coupe Wheel", collider.transform.GetChild(0).gameObject.name);
        }
    }
}
