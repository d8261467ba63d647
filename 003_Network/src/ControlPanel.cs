/*
 * Toggles the sprite on the "Operate_Btn" button between "c4" and "c2" on each click, using a
 * handler that NGUIHelper registers when the component wakes.
 */
using UnityEngine;

public class ControlPanel : MonoBehaviour {

	private void Awake()
	{

        NGUIHelper.RegisterClickFunc("Operate_Btn", this.ButtonClick);                	
	}

    private void ButtonClick(GameObject button)
    {
        UISprite sprite = button.GetComponentInChildren<UISprite>();
        if (sprite.spriteName == "c4")
        {
            sprite.spriteName = "c2";               
        }
        else
        {           
            sprite.spriteName = "c4";   
        }
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
