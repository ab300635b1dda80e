/*
 * Holds one equipment entry's type, ID, name and description strings and shows the name and
 * description in two optional Text fields. The property setters only store values, so ReflectText
 * must be called afterwards to update the display. ReflectIcon resizes the optional Image to its
 * sprite's native size.
 */
using UnityEngine;
using UnityEngine.UI;

public class EquipInfoUI : MonoBehaviour {

	[SerializeField]
	public Image Img;
	[SerializeField]
	public Text Name;
	[SerializeField]
	public Text Comment;

	[SerializeField]
	private string _EquipType;
	[SerializeField]
	private string _EquipID;
	[SerializeField]
	private string _EquipName;
	[SerializeField]
	private string _EquipComment;


	public string EquipType
	{
		get { return _EquipType;}
		set{_EquipType = value;}
	}
	public string EquipID
	{
		get { return _EquipID;}
		set{_EquipID = value;}
	}
	public string EquipName
	{
		get { return _EquipName;}
		set{_EquipName = value;}
	}
	public string EquipComment
	{
		get { return _EquipComment;}
		set{_EquipComment = value;}
	}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	/// <summary>
	/// Takes type before id, the reverse of the EquipInfomation constructor. Each Text field is
	/// skipped when it is unassigned.
	/// </summary>
	public void EquipInitialize(string type,string id,string name,string comment)
	{
		_EquipID = id;
		_EquipType = type;
		_EquipName = name;
		_EquipComment = comment;

		if(Name != null)
		{
			Name.text = _EquipName;
		}
		if(Comment != null)
		{
			Comment.text = _EquipComment;
		}

	}
	public void ReflectText()
	{
		if(Name != null ){
			Name.text = _EquipName;
		}
		if (Comment!= null)
		{
			Comment.text = _EquipComment;
		}
	}
	public void ReflectIcon()
	{
		if (Img != null){
			Img.SetNativeSize();
		}
	}

}
