using System;
using UnityEngine;
using UnityEngine.UI;

public class CarSpawner : MonoBehaviour
{

    [System.Serializable] // remember to add this for every class even nested ones
    public class Cars
    {
        public string name;
        public Transform model;
        public Material carColor;
        public int price;
        public bool isPurchased;
        public int colorIndex;
        public int rimColorIndex;
    }

    public Cars[] cars;     //all cars in the game. Set through inspector.
    public int carCount;    //set this to 11. I suppose it is bad practise, but it works to get the scroll feeling.
    public int carIndex;    //index of currently selected car
    public Transform spawnedCar;    //instanciated car Prefab out of the cars array
    public float stockRideHeight;   // ride height of the car at seetings 0
    public GameObject wheelColliderFL;  // (RCC) Front left wheel collider gameobject
    public GameObject wheelColliderFR;  // (RCC) Front right wheel collider gameobject
    public GameObject wheelColliderRL;  // (RCC) Rear left wheel collider gameobject
    public GameObject wheelColliderRR;  // (RCC) Rear right wheel collider gameobject
    public Slider heightSlider; // Height Slider UI gameobject
    public float heightValue; // current value of heightSlider
    public Slider camberSlider; // Camber Slider UI
    public float camberValue; // current value of camberSlider
    public Slider offsetSlider; // Offetslider UI
    public float offsetValue; // current value of offsetSlider

    private WheelChanger wheelChanger;
    private Colors colors;
    private Money money;
    private MainMenu mainMenu;

    private Color tmpColour;

    public GameObject purchaseCarButton;
    public Text carPrice;


    void Awake()
    {
        wheelChanger = FindObjectOfType(typeof(WheelChanger)) as WheelChanger;
        colors = FindObjectOfType(typeof(Colors)) as Colors;
        money = FindObjectOfType(typeof(Money)) as Money;
        mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
    }

    void Start()
    {
        if (PlayerPrefs.HasKey("CARINDEX"))
            carIndex = PlayerPrefs.GetInt("CARINDEX");
        else
        {
            // First run: car 0 is marked owned so there is always a car to fall back to. Ownership
            // is the presence of the key, and its value is never read.
            PlayerPrefs.SetInt("CARINDEX", 0);
            PlayerPrefs.SetInt("0_PURCHASED", 1);
            PlayerPrefs.Save();
        }

        Spawn(carIndex);
        FindColliders();

        // These quick procedures load the old values for ride height settings and apply them to the current car.
        GetRideValues();
        // The slider listeners below are attached before this fires, so setting the sliders here
        // calls them and writes the loaded values back under the current carIndex.
        Invoke("SetRideSliders", 0.2f);
        CheckToRemovePurchaseCarButton();

        heightSlider.onValueChanged.AddListener(delegate { SetSliderValue(); });
        camberSlider.onValueChanged.AddListener(delegate { SetCamberValue(); });
        offsetSlider.onValueChanged.AddListener(delegate { SetOffsetValue(); });
    }
    void SaveCarIndex()
    {
        PlayerPrefs.SetInt("CARINDEX", carIndex);
        PlayerPrefs.Save();
    }

    void FindColliders()
    {
        wheelColliderFL = GameObject.Find("Wheel Colliders/Wheel_FL");
        wheelColliderFR = GameObject.Find("Wheel Colliders/Wheel_FR");
        wheelColliderRL = GameObject.Find("Wheel Colliders/Wheel_RL");
        wheelColliderRR = GameObject.Find("Wheel Colliders/Wheel_RR");
    }

    void Update()
    {
        // Destroying the previous car makes these references compare equal to null, and NextCar
        // and PreviousCar never look them up again, so this fetches the new car's colliders.
        if (wheelColliderFL == null)
            FindColliders();
    }


    public void StartWheel()
    {
        wheelChanger.StartWheel();
    }

    public void Spawn(int carIndex)
    {
        spawnedCar = Instantiate(cars[carIndex].model, transform.position, transform.rotation);
        wheelChanger.carIndex = carIndex;
        Invoke("StartWheel", 0.1f * Time.deltaTime); // ? timing this situation is a little trickyg

        colors.carMaterial = cars[carIndex].carColor;

        if (GameObject.Find("mira") != null)   // Completely Bad Programming. Purely for display purposes.
        {
            GameObject.Find("mira").SetActive(false);
        }
        // PaintCar reads the field carIndex, not this parameter, so the field must be set before
        // Spawn. It must also run before the next line so colors picks up the saved colour.
        if (PlayerPrefs.HasKey("CAR_" + carIndex + "_COLORR"))
        {
            // load new car colours and apply them 
            PaintCar();
        }
        colors.color = cars[carIndex].carColor.GetColor("_Color");
        colors.SetColorSlidersToPosition();
        // A car spawned for the first time keeps its stock colour, so BackFromPaint has one to read back.
        if (!PlayerPrefs.HasKey("CAR_" + carIndex + "_COLORR"))
            colors.SaveCarColor();

        // These run after a delay, so they use the height, camber and offset that Start, NextCar
        // and PreviousCar load with GetRideValues right after Spawn.
        Invoke("SetHeightSpawn", 0.1f);
        Invoke("SetCamberSpawn", 0.1f);
        Invoke("SetOffsetSpawn", 0.1f);
    }
    public void PaintCar()
    {
        tmpColour.r = PlayerPrefs.GetFloat("CAR_" + carIndex + "_COLORR");
        tmpColour.g = PlayerPrefs.GetFloat("CAR_" + carIndex + "_COLORG");
        tmpColour.b = PlayerPrefs.GetFloat("CAR_" + carIndex + "_COLORB");


        cars[carIndex].carColor.SetColor("_Color", tmpColour);
    }

    // I know its not best practise to do functions with no context, but this makes the programing a lot easier to read. Could be argued.
    void SetHeightSpawn()
    {
        SetRideHeight();
    }

    void SetCamberSpawn()
    {
        SetCamber();
    }
    void SetOffsetSpawn()
    {
        SetOffset();
    }

    public void NextCar()
    {
        // carCount bounds browsing instead of cars.Length, so it must never exceed the array
        // length.
        if (carIndex < carCount - 1)
        {
            Destroy(spawnedCar.gameObject);
            carIndex++;
            Spawn(carIndex);
            GetRideValues();

            // these are for preserving sliders when switching to a car we have.
            if (PlayerPrefs.HasKey(carIndex + "_PURCHASED"))
            {
                PlayerPrefs.SetInt("CARINDEX", carIndex);
                PlayerPrefs.Save();
            }
        }
        CheckToRemovePurchaseCarButton();
        RefreshCarPrice();
        // carIndex has already moved to the new car, so the listeners triggered here save under
        // the new car's keys. Reversing that order would overwrite another car's settings.
        SetRideSliders();
    }

    public void PreviousCar()
    {
        if (carIndex > 0)
        {
            Destroy(spawnedCar.gameObject);
            carIndex--;
            Spawn(carIndex);
            GetRideValues();

            // these are for preserving sliders when switching to a car we have.
            if (PlayerPrefs.HasKey(carIndex + "_PURCHASED"))
            {
                PlayerPrefs.SetInt("CARINDEX", carIndex);
                PlayerPrefs.Save();
            }
        }
        CheckToRemovePurchaseCarButton();
        RefreshCarPrice();
        SetRideSliders();
    }


    public void BackFromCars()
    {
        // Leaving on an unowned car respawns the saved, owned car and its settings.
        if (carIndex != PlayerPrefs.GetInt("CARINDEX"))
        {
            Destroy(spawnedCar.gameObject);
            carIndex = PlayerPrefs.GetInt("CARINDEX");
            Spawn(carIndex);
            GetRideValues();
            SetRideSliders();
        }


    }

    public void PurchaseCar()
    {
        if (!PlayerPrefs.HasKey(carIndex + "_PURCHASED"))
        {
            // If the player can't afford the car, the store opens and nothing is saved.
            if (money.Purchase(cars[carIndex].price))
            {
                PlayerPrefs.SetInt(carIndex + "_PURCHASED", 1);
                PlayerPrefs.SetInt("CARINDEX", carIndex);
                PlayerPrefs.Save();
                RemovePurchaseCarButton();

                money.RefreshMoney();
            }
            else
            {
                mainMenu.OpenIAP();
            }
        }

    }

    public void RefreshCarPrice()
    {
        carPrice.text = "$" + cars[carIndex].price;

    }

    public void RemovePurchaseCarButton()
    {
        purchaseCarButton.SetActive(false);
    }

    public void CheckToRemovePurchaseCarButton()
    {
        if (PlayerPrefs.HasKey(carIndex + "_PURCHASED"))
        {
            RemovePurchaseCarButton();
        }
        else
        {
            ActivatePurchaseCarButton();
        }
    }

    public void ActivatePurchaseCarButton()
    {
        purchaseCarButton.SetActive(true);
    }
    public void GetRideValues()
    {
        if (PlayerPrefs.HasKey(carIndex + "_RIDEHEIGHT"))
        {
            // Saved ride height h maps to suspension distance 0.2 * (1 - 0.6h), e.g. 0 gives 0.2,
            // 0.5 gives 0.14, 1 gives 0.08. This must match the formula in SetRideHeight.
            stockRideHeight = .2f * (1 - (PlayerPrefs.GetFloat(carIndex + "_RIDEHEIGHT") * 0.6f));
            heightValue = PlayerPrefs.GetFloat(carIndex + "_RIDEHEIGHT");

        }
        else
        {
            stockRideHeight = .2f;
            heightValue = 0f;
        }

        if (PlayerPrefs.HasKey(carIndex + "_OFFSET"))
        {
            offsetValue = PlayerPrefs.GetFloat(carIndex + "_OFFSET");
        }
        else
        {
            offsetValue = 0f;
        }

        if (PlayerPrefs.HasKey(carIndex + "_CAMBER"))
        {
            camberValue = PlayerPrefs.GetFloat(carIndex + "_CAMBER");
        }
        else
        {
            camberValue = 0f;
        }

    }

    public void SetRideSliders()
    {
        heightSlider.value = heightValue;
        // Stored values are in different units from the sliders. Offset is stored as slider / 10
        // and camber as slider * 10, so these invert SetOffsetValue and SetCamberValue.
        offsetSlider.value = offsetValue * 10;
        camberSlider.value = camberValue / 10;
    }

    public void SetRideHeight()
    {
        float rideHeight = .2f * (1 - (heightValue * 0.6f));
        wheelColliderFL.GetComponent<WheelCollider>().suspensionDistance = rideHeight;
        wheelColliderFR.GetComponent<WheelCollider>().suspensionDistance = rideHeight;
        wheelColliderRL.GetComponent<WheelCollider>().suspensionDistance = rideHeight;
        wheelColliderRR.GetComponent<WheelCollider>().suspensionDistance = rideHeight;
    }


    // Method Overloader (?) :D
    public void SetRideHeight(float targetRideHeight)
    {
        wheelColliderFL.GetComponent<WheelCollider>().suspensionDistance = targetRideHeight;
        wheelColliderFR.GetComponent<WheelCollider>().suspensionDistance = targetRideHeight;
        wheelColliderRL.GetComponent<WheelCollider>().suspensionDistance = targetRideHeight;
        wheelColliderRR.GetComponent<WheelCollider>().suspensionDistance = targetRideHeight;
    }

    public void SetOffset()
    {
        // Left wheels take the negated offset, so both sides move outward or inward together.
        wheelColliderFL.GetComponent<WheelCollider>().center = new Vector3(-offsetValue, 0, 0);
        wheelColliderFR.GetComponent<WheelCollider>().center = new Vector3(offsetValue, 0, 0);
        wheelColliderRL.GetComponent<WheelCollider>().center = new Vector3(-offsetValue, 0, 0);
        wheelColliderRR.GetComponent<WheelCollider>().center = new Vector3(offsetValue, 0, 0);

        // With a max step of 10, MoveTowards always reaches its target, so every call raises the
        // car by exactly 0.001 and repeated calls add up.
        spawnedCar.position = Vector3.MoveTowards(spawnedCar.position, new Vector3(spawnedCar.position.x, spawnedCar.position.y + 0.001f, spawnedCar.position.z), 10f);
    }

    public void SetOffset(float offset)
    {
        wheelColliderFL.GetComponent<WheelCollider>().center = new Vector3(-offset, 0, 0);
        wheelColliderFR.GetComponent<WheelCollider>().center = new Vector3(offset, 0, 0);
        wheelColliderRL.GetComponent<WheelCollider>().center = new Vector3(-offset, 0, 0);
        wheelColliderRR.GetComponent<WheelCollider>().center = new Vector3(offset, 0, 0);

        spawnedCar.position = Vector3.MoveTowards(spawnedCar.position, new Vector3(spawnedCar.position.x, spawnedCar.position.y + 0.001f, spawnedCar.position.z), 10f);
    }

    /// <summary>
    /// Method overloaded
    /// Requires RCC scripts in Prefab Wheel Collider Gameobjects and *new RCC Version in array
    /// </summary>

    public void SetCamber(float camber)
    {
        wheelColliderFL.GetComponent<RCC_WheelCollider>().camber = camber;
        wheelColliderFR.GetComponent<RCC_WheelCollider>().camber = camber;
        wheelColliderRL.GetComponent<RCC_WheelCollider>().camber = camber;
        wheelColliderRR.GetComponent<RCC_WheelCollider>().camber = camber;
        wheelColliderFL.GetComponent<RCC_WheelCollider>().WheelCamber();
        wheelColliderFR.GetComponent<RCC_WheelCollider>().WheelCamber();
        wheelColliderRL.GetComponent<RCC_WheelCollider>().WheelCamber();
        wheelColliderRR.GetComponent<RCC_WheelCollider>().WheelCamber();

        spawnedCar.position = Vector3.MoveTowards(spawnedCar.position, new Vector3(spawnedCar.position.x, spawnedCar.position.y + 0.001f, spawnedCar.position.z), 10);
    }

    public void SetCamber()
    {
        // Front wheels take half the stored camber and rears a fifth, e.g. slider 0.5, stored 5,
        // gives 2.5 front and 1 rear.
        wheelColliderFL.GetComponent<RCC_WheelCollider>().camber = camberValue / 2;
        wheelColliderFR.GetComponent<RCC_WheelCollider>().camber = camberValue / 2;
        wheelColliderRL.GetComponent<RCC_WheelCollider>().camber = camberValue / 5;
        wheelColliderRR.GetComponent<RCC_WheelCollider>().camber = camberValue / 5;
        wheelColliderFL.GetComponent<RCC_WheelCollider>().WheelCamber();
        wheelColliderFR.GetComponent<RCC_WheelCollider>().WheelCamber();
        wheelColliderRL.GetComponent<RCC_WheelCollider>().WheelCamber();
        wheelColliderRR.GetComponent<RCC_WheelCollider>().WheelCamber();

        spawnedCar.position = Vector3.MoveTowards(spawnedCar.position, new Vector3(spawnedCar.position.x, spawnedCar.position.y + 0.001f, spawnedCar.position.z), 10);
    }

    public void SetSliderValue()
    {
        heightValue = heightSlider.value;
        PlayerPrefs.SetFloat(carIndex + "_RIDEHEIGHT", heightValue);
        PlayerPrefs.Save();
    }

    public void SetOffsetValue()
    {
        offsetValue = offsetSlider.value / 10;
        PlayerPrefs.SetFloat(carIndex + "_OFFSET", offsetValue);
        PlayerPrefs.Save();
    }

    public void SetCamberValue()
    {
        camberValue = camberSlider.value * 10;
        PlayerPrefs.SetFloat(carIndex + "_CAMBER", camberValue);
        PlayerPrefs.Save();
    }
}
