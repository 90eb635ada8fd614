using UnityEngine;
using System.Collections.Generic;

#if UNITY_EDITOR
using UnityEditor;

[CustomEditor(typeof(ImageNumber))]
class ImageNumberEditor : Editor
{
	public override void OnInspectorGUI()
	{
		ImageNumber script = (ImageNumber)target;
		
		int cha;
		int temp = script.value;
		cha = temp;
		
		if(temp == 0)
		{
			cha = 1;
		}
		
		for(int i = cha; i > 0; i /= 10)
		{
			temp *= 10;
		}
		
		script.value = EditorGUILayout.IntField("Value", script.value);
		
		int add = script.value - cha;
		if(script.gameObject.name == "My Bar" || script.gameObject.name == "Photon Bar")
		{
			script.gameObject.transform.localPosition =
				new Vector3(
					100 / 100f * (add-cha+(script.value==0?1:0)),
					0f);
		}
		else if (script.gameObject.name == "Best Bar")
		{
			script.gameObject.transform.localPosition =
				new Vector3(
					125 / 100f * (add-cha+(script.value==0?1:0)),
					-1.25f);
		}
		else
		{
			script.gameObject.transform.localPosition =
				new Vector3(
					125 / 100f * (add-cha+(script.value==0?1:0)),
					0f);
		}
		
		if (GUI.changed)
			EditorUtility.SetDirty(script);
	}
}
#endif

public class ImageNumber : MonoBehaviour
{
	public int value = 0;
	
	public Sprite[] numbers;
	public Sprite[] bossNumbers;
	
	public int sort;

	public void SetSort(int _sort)
	{
		sort = _sort;
		if (imgFonts == null)
			return;
		
		for(int i = 0; i < imgFonts.Count; i++)
		{
			imgFonts[i].sortingOrder = sort;
		}
	}
	
	List<SpriteRenderer> imgFonts;	// 다 쓰고나서 다음 사용을 위해 기록해 둔 게임오브젝트

	public void SetNumber(int _value, bool _isBoss = false)
	{
		value = _value;
		int cha = 0;
		
		for(int i = value; i > 0; i /= 10)
			cha++;

		if(cha == 0)
		{
			cha = 1;
			value = 0;
		}

		int temp = value;
		
		if(imgFonts == null)
		{
			imgFonts = new List<SpriteRenderer>();
		}
		
		for (int i = 0; i < imgFonts.Count; i++) 
		{
			if(i >= cha)
			{
				imgFonts[i].gameObject.SetActive(false);
			}
			else 
			{
				imgFonts[i].transform.localPosition = Vector3.zero;
				imgFonts[i].sprite = _isBoss ? bossNumbers[temp % 10] : numbers[temp % 10];
				temp /= 10;
				
				imgFonts[i].gameObject.SetActive(true);
				
				imgFonts[i].sortingOrder = sort;
			}
		}
		
		
		GameObject obj = null;
		SpriteRenderer sr = null;
		for(int i = imgFonts.Count; i < cha; i++)
		{
			obj = new GameObject();
			obj.name = i.ToString();
			sr = obj.AddComponent<SpriteRenderer>();
			
			sr.transform.parent = transform;
			sr.transform.localScale = Vector3.one;
			sr.transform.localPosition = Vector3.zero;
			
			sr.sprite = _isBoss ? bossNumbers[temp % 10] : numbers[temp % 10];
			
			sr.sortingOrder = sort;
			
			temp /= 10;
			
			imgFonts.Add(sr);
		}
		
		
		// 정렬
		for(int i = 0; i < cha; i++)
		{
			for(int j = i+1; j < cha; j++)
			{
						imgFonts[i].transform.localPosition += new Vector3(imgFonts[j].sprite.rect.width / 100f /2.0f, 0);
			}
			
			for(int j = i-1; j >= 0; j--)
			{
						imgFonts[i].transform.localPosition -= new Vector3(imgFonts[j].sprite.rect.width / 100f /2.0f, 0);
			}
		}
	}
}
