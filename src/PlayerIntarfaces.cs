/*
 * Lets the player spin a preview model with a horizontal mouse drag. A press also fills the
 * optional title, description and image from the object's PersonInfoComponent data. It also holds
 * a serializable group of the on-screen joystick, look pad and button references.
 */
using UnityEngine;

public class RotateInterface : MonoBehaviour {
	bool IsPressed = false;
	public UnityEngine.UI.Image image;
	public UnityEngine.UI.Text title;
	public UnityEngine.UI.Text description;
	PersonInfoComponent InfoComponent;

	Vector3 mousePos = new Vector3();
	Vector3 deltaPos = new Vector3();

	void OnEnable(){
		InfoComponent = GetComponent<PersonInfoComponent>();
		IsPressed = false;
	}
	void OnMouseDown()
	{
		IsPressed = true;
		// The drag is measured from the press position; each assigned UI field is filled from the
		// same data.
		mousePos = Input.mousePosition;
		if(title!=null)
			title.text = InfoComponent.data.Name;
		if(description!=null)
			description.text = InfoComponent.data.Description;
		if(image!=null)
		{
			image.gameObject.SetActive(true);
			image.sprite = InfoComponent.data.Image;
		}
	}

	void Update()
	{
		if (IsPressed)
		{
			deltaPos = Input.mousePosition - mousePos;
			mousePos = Input.mousePosition;
			Action();
			// Dragging lasts until the frame the left button is released; each frame turns the
			// model around its y axis by the negated horizontal mouse delta.
			IsPressed = !Input.GetMouseButtonUp(0);
		}
	}

	void Action()
	{
		transform.Rotate (0, -deltaPos.x, 0);
	}
}
[System.Serializable]
public class PlayerIntarfaces  {
	public FP_Joystick moveJoystick;
	public FP_Lookpad lookPad;
	public FP_Button runButton;
	public FP_Button jumpButton;
	public FP_Button crouchButton;
	public FP_Button shotButton;
	public FP_Button reloadButton;
}
