using UnityEngine;


/// <summary>
/// One map grid cell. m_hold is -1 when cleared, else the layer that holds it.
/// </summary>
public class GridInfoScript : MonoBehaviour {
	public int m_objPosX	=	-1;
	public int m_objPosY	=	-1;
	public int m_hold	=	-1;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// A new sprite centred on its pivot is created on every call.
	/// </summary>
	public void useThis(int c_layer) {
		Texture2D bgImg	=	(Texture2D)Resources.Load("gridBgHold");
		Sprite spt	=	Sprite.Create(bgImg, new Rect(0,0,bgImg.width, bgImg.height), new Vector2(0.5f, 0.5f));
		this.gameObject.GetComponent<SpriteRenderer>().sprite	=	spt;

		m_hold	=	c_layer;
	}

	public void clearThis() {
		Texture2D bgImg	=	(Texture2D)Resources.Load("gridBg");
		Sprite spt	=	Sprite.Create(bgImg, new Rect(0,0,bgImg.width, bgImg.height), new Vector2(0.5f, 0.5f));
		this.gameObject.GetComponent<SpriteRenderer>().sprite	=	spt;

		m_hold	=	-1;
	}

	/// <summary>
	/// A cleared cell (-1) reports unused; a cell held by any layer, 0 included, reports used.
	/// </summary>
	public bool isThisUsed() {
		if (m_hold == -1) {
			return false;
		}
		
		return true;
	}
	
}
