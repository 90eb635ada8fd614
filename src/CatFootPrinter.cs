/*
 * Scatters footCount copies of footSample at random integer positions inside a rectangle the size
 * of bgSprite centred on this transform, once at Start. Each copy retries its position to keep
 * clear of earlier prints and of the rectangle's corners, then gets a random scale and flip.
 * Copies that overhang an edge are cropped with a fill so only the inside part shows.
 */
using System.Collections.Generic;
using UnityEngine;

public class CatFootPrinter : MonoBehaviour
{
	public UISprite bgSprite;
	public UISprite footSample;
	public float minScale;
	public float maxScale;
	public int footCount = 10;
	public float footTermX = 100f;
	public float footTermY = 100f;
	// Use this for initialization
	void Start()
	{
		RandomFootPrint();	
	}

	// Update is called once per frame
	void Update()
	{
	
	}

	void RandomFootPrint()
	{
		List<UISprite> footList = new List<UISprite>();
		GameObject obj = null;
		UISprite sprite = null;
		// Centred on the origin, so for a 400x200 background xMin is -200 and yMin is -100.
		Rect spriteRect = new Rect(-bgSprite.width / 2, -bgSprite.height / 2, bgSprite.width, bgSprite.height);
		for (int i = 0; i < footCount; ++i)
		{
			obj = GameObject.Instantiate(footSample.gameObject);
			obj.gameObject.SetActive(true);
			obj.transform.parent = this.transform;

			bool check = true;
			// Allows 10 tries plus one per print already placed. If every try fails, the copy is
			// hidden but still added to footList at its last position, so later prints keep clear
			// of it too.
			for(int count = 0; count < 10 + footList.Count; count++)
			{
				obj.transform.localPosition = new Vector3(Mathf.RoundToInt(Random.Range(spriteRect.xMin, spriteRect.xMax)), Mathf.RoundToInt(Random.Range(spriteRect.yMin, spriteRect.yMax)));
				for(int index = 0; index < footList.Count; index++)
				{
					// A spot is rejected only when it is closer than both footTermX and footTermY
					// to an earlier print.
					if(Mathf.Abs(obj.transform.localPosition.x - footList[index].transform.localPosition.x) < footTermX)
					{
						if(Mathf.Abs(obj.transform.localPosition.y - footList[index].transform.localPosition.y) < footTermY)
						{
							check = false;
							break;
						}
					}
				}

				// Rejects spots where both |x| and |y| lie within one footSample size of the
				// edges, which is a corner band; the rectangle is symmetric, so the max edges
				// serve both sides.
				if(Mathf.Abs(obj.transform.localPosition.x)  > spriteRect.xMax - footSample.width)
				{
					if(Mathf.Abs(obj.transform.localPosition.y)  > spriteRect.yMax - footSample.height)
						check = false;
				}

				if(check)
					break;
				else if(count == 9 + footList.Count)
				{
					obj.gameObject.SetActive(false);
				}

				// Reset for the next try.
				check = true;
			}

			float tempScale = Random.Range(minScale, maxScale);
			obj.transform.localScale = new Vector3(tempScale, tempScale, 1f);

			sprite = obj.GetComponent<UISprite>();

			switch(Random.Range(0, 4))
			{
			case 0: sprite.flip = UIBasicSprite.Flip.Nothing; break;
			case 1: sprite.flip = UIBasicSprite.Flip.Horizontally; break;
			case 2: sprite.flip = UIBasicSprite.Flip.Vertically; break;
			case 3: sprite.flip = UIBasicSprite.Flip.Both; break;
			}

			float overhang = 0;
			float size = 0;

			// x set filled
			size = sprite.width * sprite.transform.localScale.x;
			// Example: scaled width 60, xMin -200, x -190. The limit is -170, so the overhang is
			// 20 and fillAmount is 1 - 20/60 ≈ 0.67. Invert keeps the right-hand part visible.
			if(sprite.transform.localPosition.x < spriteRect.xMin + size / 2)
			{
				overhang = sprite.transform.localPosition.x - (spriteRect.xMin + size / 2);
				overhang = Mathf.Abs(overhang);

				sprite.fillAmount = 1 - overhang / size;
				sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
				sprite.invert = true;
			}
			if(sprite.transform.localPosition.x > spriteRect.xMax - size / 2)
			{
				overhang = sprite.transform.localPosition.x - (spriteRect.xMax - size / 2);
				overhang = Mathf.Abs(overhang);

				sprite.fillAmount = 1 - overhang / size;
				sprite.fillDirection = UIBasicSprite.FillDirection.Horizontal;
			}

			// y set filled
			size = sprite.height * sprite.transform.localScale.y;
			// There is a single fill amount and direction per sprite, so a vertical crop replaces
			// any horizontal one set above.
			if(sprite.transform.localPosition.y < spriteRect.yMin + size / 2)
			{
				overhang = sprite.transform.localPosition.y - (spriteRect.yMin + size / 2);
				overhang = Mathf.Abs(overhang);

				sprite.fillAmount = 1 - overhang / size;
				sprite.fillDirection = UIBasicSprite.FillDirection.Vertical;
				sprite.invert = true;
			}
			if(sprite.transform.localPosition.y > spriteRect.yMax - size / 2)
			{
				overhang = sprite.transform.localPosition.y - (spriteRect.yMax - size / 2);
				overhang = Mathf.Abs(overhang);

				sprite.fillAmount = 1 - overhang / size;
				sprite.fillDirection = UIBasicSprite.FillDirection.Vertical;
			}

			footList.Add(sprite);
		}
	}
}
