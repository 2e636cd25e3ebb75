/*
 * Lets the player pick a car color with three sliders, previews it on a material and, after a paid
 * purchase, stores it per car in PlayerPrefs. Slider changes only update r, g and b and show the
 * purchase button. MixColor must run before PurchasePaint, because saving reads color, not the
 * slider fields. BackFromPaint restores the stored color and sliders, which discards an unpaid
 * preview.
 */
using UnityEngine;
using UnityEngine.UI;

public class Colors : MonoBehaviour {

	public Color color;
	public Material carMaterial;

	public float r;
	public float g;
	public float b;

	public Slider sliderR;
	public Slider sliderG;
	public Slider sliderB;

	private CarSpawner carSpawner;
	private Money money;

	public GameObject purchasePaint;

	public void MixColor(){
		
		color.r = r;
		color.g = g;
		color.b = b;

		carMaterial.SetColor ("_Color", color);
		
	}

	public void PurchasePaint(){

		// Saving and hiding happen only when Purchase reports success for the price of 5000.
		if (money.Purchase(5000)) {

			SaveCarColor();	
			HidePurchaseButton();

		}

	}

	public void HidePurchaseButton(){
		
		purchasePaint.SetActive (false);

	}

	public void ShowPurchaseButton(){
		
		purchasePaint.SetActive (true);

	}

	public void SaveCarColor(){

		// Keys embed the current car index, so each car keeps its own color.
		PlayerPrefs.SetFloat ("CAR_" + carSpawner.carIndex + "_COLORR" , color.r);
		PlayerPrefs.SetFloat ("CAR_" + carSpawner.carIndex + "_COLORG" , color.g);
		PlayerPrefs.SetFloat ("CAR_" + carSpawner.carIndex + "_COLORB" , color.b);
		PlayerPrefs.Save ();	
		
	}

	void Awake(){
		
		carSpawner   = FindObjectOfType (typeof(CarSpawner)) as CarSpawner;
		money 		 = FindObjectOfType (typeof(Money))      as Money;		
		
	}

	// Use this for initialization
	void Start () {

		sliderR.onValueChanged.AddListener ((float a) => { SetColorR (); });
		sliderG.onValueChanged.AddListener ((float a) => { SetColorG (); });
		sliderB.onValueChanged.AddListener ((float a) => { SetColorB (); });

		// Only the red key is checked. A car with no saved color gets the current color stored, so
		// later reads find values.
		if( !PlayerPrefs.HasKey("CAR_" + carSpawner.carIndex + "_COLORR") ){
			SaveCarColor();
		}

	} 

	public void SetColorR(){
		r = sliderR.value;
		ShowPurchaseButton ();
	}

	public void SetColorG(){
		g = sliderG.value; 
		ShowPurchaseButton ();
	}

	public void SetColorB(){
		b = sliderB.value; 
		ShowPurchaseButton ();
	}	

	public void BackFromPaint(){
		
		carSpawner.PaintCar();

		color.r = PlayerPrefs.GetFloat ("CAR_" + carSpawner.carIndex + "_COLORR" );
		color.g = PlayerPrefs.GetFloat ("CAR_" + carSpawner.carIndex + "_COLORG" );
		color.b = PlayerPrefs.GetFloat ("CAR_" + carSpawner.carIndex + "_COLORB" ); 

		SetColorSlidersToPosition ();

	}

	public void SetColorSlidersToPosition(){
		
		r = color.r;
		g = color.g;
		b = color.b;

		sliderR.value = r;
		sliderG.value = g;
		sliderB.value = b;
		// Moving the sliders here fires their listeners, though nothing new was chosen.
		HidePurchaseButton ();
		
	}

}
