using UnityEngine;

/// <summary>
/// Editor helper that snaps a tile's scale and position to a grid of W-sized tiles while gizmos
/// draw.
/// </summary>
public class TileScript : MonoBehaviour {

	float SX = 12.8f;
	float W = 0.078125f;//W is the width of the tile.
	Material aMat;

	// Use this for initialization
	void Start () {
	}

	void OnDrawGizmos ()
	{
		// Works on a copy of the material so the tiling scale stays per object and does not change
		// the shared asset. The copy is made once and reused on later draws.
		if (aMat == null) aMat = new Material(GetComponent<Renderer>().sharedMaterial);
		GetComponent<Renderer>().sharedMaterial = null;
		aMat.mainTextureScale =  new Vector2(transform.localScale.x*SX,1);
		GetComponent<Renderer>().sharedMaterial = aMat;

		// Set so scale snaps to whole number of tiles, ie. round to nearest whole
		// number.
		float requiredWidth = (Mathf.Floor(transform.localScale.x/W + 0.5f) * W);
		float requiredDepth = (Mathf.Floor(transform.localScale.z/W + 0.5f) * W);
		transform.localScale = new Vector3(requiredWidth, transform.localScale.y, requiredDepth);

		// Tiles are designed to be placed on the half width mark, not
		// the half tile width mark. So this will change the position of the
		// tile if the width in tiles is an odd number of tiles.
		// So for example if a tile is 3 tiles wide (ie. width = 0.234375)
		// we will shift it along by 0.078125/2 so that it sits with edges on
		// the tile pixel edge.
		float tileWidth = W;
		// 1 when the width in tiles is odd, 0 when even. Only an odd width needs the half-tile
		// shift.
		int widthOffset = (int)(Mathf.Floor(requiredWidth/W + 0.5f) % 2);
		int xPosOffset;
		int zPosOffset;
		
		// At 0 or 180 degrees (to the nearest degree) the width lies along x; otherwise it lies
		// along z, so the offsets swap.
		if(Mathf.Round(transform.localEulerAngles.y) % 180 == 0)
		{
			xPosOffset = widthOffset;
			zPosOffset = 1;
		}
		else
		{
			xPosOffset = 1;
			zPosOffset = widthOffset;
		}
		
		float requiredX = Mathf.Floor(transform.localPosition.x/tileWidth)*tileWidth + ((tileWidth/2)*xPosOffset);
		float requiredZ = Mathf.Floor(transform.localPosition.z/tileWidth)*tileWidth + ((tileWidth/2)*zPosOffset);
		transform.localPosition = new Vector3(requiredX, transform.localPosition.y, requiredZ);

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
