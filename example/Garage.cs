// The start: does the host's part that Unity does in the game. It lays out the garage scene with
// blank placeholders, runs frames, and turns typed commands into a player's clicks and drags.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Garage
{
    /// <summary>
    /// Names of the four wheel colliders built under each car's "Wheel Colliders" object;
    /// WheelChanger.StartWheel looks up the same names as "Wheel Colliders/" + name, so both lists
    /// must match.
    /// </summary>
    static readonly string[] WheelNames = { "Wheel_FL", "Wheel_FR", "Wheel_RL", "Wheel_RR" };

    /// <summary>
    /// Prints the state once, then reads commands until input ends: blank lines are skipped, and
    /// each command is echoed with its answer when there is one. The state is printed again after
    /// the frames run.
    /// </summary>
    public static void Main()
    {
        Load();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "")
                continue;
            Console.WriteLine("> " + line);
            string answer = Command(line);
            if (answer != null)
                Console.WriteLine(answer);
            // Run always runs at least one frame. Behaviours a command creates get their Awake and
            // Start, and any Invoke it schedules has come due before Print reads the scene.
            Engine.Run();
            Print();
        }
    }

    // Lays out the garage scene in a new scene and runs it until the start's Invokes are done.
    public static void Load()
    {
        // NewScene drops every object not marked by DontDestroyOnLoad, so Load can run again to
        // rebuild the scene while such an object carries over.
        Engine.NewScene();
        CarSpawner spawner = Add<CarSpawner>("CarSpawner");
        // Three cars in browsing order, priced 0, 8000 and 25000, each with its own paint.
        spawner.cars = new[] { Car("Hatch", 0, new Color(0.8f, 0.1f, 0.1f)), Car("Coupe", 8000, new Color(0.1f, 0.3f, 0.9f)), Car("Roadster", 25000, new Color(0.9f, 0.9f, 0.9f)) };
        spawner.carCount = 3;
        spawner.heightSlider = Add<Slider>("Height Slider");
        spawner.camberSlider = Add<Slider>("Camber Slider");
        spawner.offsetSlider = Add<Slider>("Offset Slider");
        spawner.carPrice = Add<Text>("Car Price");
        spawner.purchaseCarButton = new GameObject("Buy Car Button");

        Colors colors = Add<Colors>("Colors");
        colors.sliderR = Add<Slider>("Red Slider");
        colors.sliderG = Add<Slider>("Green Slider");
        colors.sliderB = Add<Slider>("Blue Slider");
        colors.purchasePaint = Hidden("Buy Paint Button");

        Add<Money>("Money").moneyText = Add<Text>("Balance");
        Add<MainMenu>("MainMenu").iapPanel = Hidden("Store Panel");
        // One wheel prefab per car, in the order of spawner.cars, so WheelChanger.wheels[carIndex]
        // gives the wheel model of the car at that index, e.g. "Coupe Wheel" for index 1.
        Add<WheelChanger>("WheelChanger").wheels = spawner.cars.Select(car => Engine.Prefab(car.name + " Wheel").transform).ToArray();
        Add<Ads>("Ads");

        ScoreListener score = Add<ScoreListener>("ScoreListener");
        score.moneyEarned = Add<Text>("Money Earned");
        score.doubleButton = new GameObject("Double Button");
        // Earnings of the race, which ScoreListener.AddMoney adds to the saved balance.
        score.money = 12000;
        // The first frame wakes and starts every behaviour; further frames run until the Invokes
        // they schedule are done.
        Engine.Run();
    }

    static T Add<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }

    // A car prefab: a model holding "Wheel Colliders" with its four wheels, and its own paint.
    static CarSpawner.Cars Car(string name, int price, Color paint)
    {
        // Prefab marks the model, so it and everything under it stay out of FindObjectOfType and
        // GameObject.Find; only copies made by Instantiate join the scene.
        GameObject model = Engine.Prefab(name);
        GameObject colliders = new GameObject("Wheel Colliders");
        colliders.transform.parent = model.transform;
        foreach (string wheel in WheelNames)
        {
            GameObject collider = new GameObject(wheel);
            collider.transform.parent = colliders.transform;
            // Each collider carries both components, because Print reads suspension and center
            // from one and camber from the other.
            collider.AddComponent<WheelCollider>();
            collider.AddComponent<RCC_WheelCollider>();
        }
        Material material = new Material();
        material.SetColor("_Color", paint);
        return new CarSpawner.Cars { name = name, price = price, model = model.transform, carColor = material };
    }

    /// <summary>
    /// Only components of active scene objects are found, so a hidden or prefab object gives null.
    /// </summary>
    public static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
    }

    // "click Component.Method [number]", "slide Component.field value" or "set Component.field value".
    public static string Command(string line)
    {
        // Example: "click CarSpawner.SetCamber 3" gives words ["click", "CarSpawner.SetCamber",
        // "3"] and member ["CarSpawner", "SetCamber"]. A click takes two or three words; slide and
        // set take exactly three.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] member = words.Length > 1 ? words[1].Split('.') : new string[0];
        if (member.Length != 2 || !(words[0] == "click" && words.Length <= 3 || (words[0] == "slide" || words[0] == "set") && words.Length == 3))
            return "usage: click Component.Method [number] | slide Component.field value | set Component.field value";
        // A name the CarSpawner assembly does not hold gives null and so the "no component"
        // answer.
        Type type = typeof(CarSpawner).Assembly.GetType(member[0]);
        Component component = type == null ? null : UnityEngine.Object.FindObjectOfType(type) as Component;
        if (component == null)
            return "no component " + member[0] + " in the scene";
        if (words[0] == "click")
        {
            // Takes the first public method, inherited ones included, whose name matches and whose
            // parameter count equals the count of numbers given.
            MethodInfo method = type.GetMethods().FirstOrDefault(m => m.Name == member[1] && m.GetParameters().Length == words.Length - 2);
            if (method == null)
                return "no method " + words[1] + " taking " + (words.Length - 2) + " number(s)";
            // Each number is parsed as a float and converted to its parameter's type, so "3"
            // serves an int or a float parameter. Text that is not a number makes float.Parse
            // throw.
            object[] arguments = words.Skip(2).Select((word, i) => Convert.ChangeType(float.Parse(word), method.GetParameters()[i].ParameterType)).ToArray();
            object result = method.Invoke(component, arguments);
            // A bool result reads "returned True" or "returned False", which the tests compare
            // against.
            return method.ReturnType == typeof(void) ? null : "returned " + result;
        }
        bool slide = words[0] == "slide";
        FieldInfo field = type.GetField(member[1]);
        // slide needs a Slider field; set needs a primitive one such as int or float.
        if (field == null || (slide ? field.FieldType != typeof(Slider) : !field.FieldType.IsPrimitive))
            return "no " + (slide ? "slider " : "number field ") + words[1];
        // Setting the slider's value fires its onValueChanged listeners when the value changes, as
        // a drag would. set writes the field directly and involves no listener.
        if (slide)
            ((Slider)field.GetValue(component)).value = float.Parse(words[2]);
        else
            field.SetValue(component, Convert.ChangeType(float.Parse(words[2]), field.FieldType));
        return null;
    }

    static void Print()
    {
        CarSpawner spawner = Find<CarSpawner>();
        Colors colors = Find<Colors>();
        ScoreListener score = Find<ScoreListener>();
        // The shown car is the one at carIndex, and its paint is read back from its material's
        // "_Color".
        CarSpawner.Cars car = spawner.cars[spawner.carIndex];
        Color paint = car.carColor.GetColor("_Color");
        Console.WriteLine($"  car {spawner.carIndex} {car.name}, price text \"{spawner.carPrice.text}\", buy car button {Shown(spawner.purchaseCarButton)}");
        Console.WriteLine($"  balance {Find<Money>().moneyText.text}, store panel {Shown(Find<MainMenu>().iapPanel)}");
        Console.WriteLine($"  paint ({paint.r:0.##}, {paint.g:0.##}, {paint.b:0.##}), buy paint button {Shown(colors.purchasePaint)}");
        Console.WriteLine($"  ride sliders: height {spawner.heightSlider.value:0.###}, camber {spawner.camberSlider.value:0.###}, offset {spawner.offsetSlider.value:0.###}");
        foreach (GameObject collider in new[] { spawner.wheelColliderFL, spawner.wheelColliderFR, spawner.wheelColliderRL, spawner.wheelColliderRR })
        {
            WheelCollider wheel = collider.GetComponent<WheelCollider>();
            // Names of the objects under each collider, which shows which car's wheel copies are
            // fitted there.
            string fitted = string.Join(", ", Enumerable.Range(0, collider.transform.childCount).Select(i => collider.transform.GetChild(i).gameObject.name));
            Console.WriteLine($"  {collider.name}: suspension {wheel.suspensionDistance:0.###}, center x {wheel.center.x:0.###}, camber {collider.GetComponent<RCC_WheelCollider>().camber:0.###}, wheel {fitted}");
        }
        Console.WriteLine($"  race earned {score.money}, earnings text \"{score.moneyEarned.text}\", double button {Shown(score.doubleButton)}");
    }

    static string Shown(GameObject gameObject)
    {
        // Reports the object's own flag, not whether a parent hides it.
        return gameObject.activeSelf ? "shown" : "hidden";
    }
}
