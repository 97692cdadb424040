/*
 * Animates a set of child rows in and out with DOTween and provides small button tweens. Awake
 * registers for "Disappear" and "Appear" messages, but only an object named "record(Clone)"
 * collects its first four children and starts the entry animation. OnMessage starts the matching
 * coroutine, and OnDestroy unregisters. Appear slides the rows to x = 0 one frame apart from index
 * 0. Disappear walks back from index 3, sliding each row to x = 1000 and fading its images and
 * texts, then destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class UIAnim : View
{
	private Vector3 clickScale;
	private List<GameObject> goList;
	/// <summary>
	/// Appear counts up from 0 and Disappear counts down from 3. Neither is reset, so each sequence
	/// runs once per instance.
	/// </summary>
	int index;
	int _index;


	void Awake()
	{
		this.m_kMsgList = new List<string>()
		{
			"Disappear",
			"Appear",
		};

		RegisterMessages(this, this.m_kMsgList);

		_index = 3;
		index = 0;
		if(this.transform.name == "record(Clone)")
		{
			goList = new List<GameObject>();
			for (int i = 0; i < 4; i++)
			{
				GameObject go = this.transform.GetChild(i).gameObject;
				goList.Add(go);
			}
		
			StartCoroutine(Appear(goList));
		}
	}

	void Start()
	{
		clickScale = Vector3.one * 1.5f;


	}

	IEnumerator Appear(List<GameObject> goList)
	{
		yield return new WaitForSeconds(0.5f);
		if(this.transform.name=="record(Clone)")
		{
			while (index < 4)
			{
				goList[index].transform.DOLocalMove(new Vector3(0, goList[index].transform.localPosition.y, 0), 0.2f);
				
				index++;
				// Waits one frame so the rows start staggered.
				yield return 0;
			}
		}
	}

	IEnumerator Disappear(List<GameObject> goList)
	{
		if(this.transform.name == "record(Clone)")
		{
			while (_index > -1)
			{
				goList[_index].transform.DOLocalMove(new Vector3(1000, goList[_index].transform.localPosition.y, 0), 0.8f);
			
				// Child 0 is expected to hold Images, and each other child a Text, all faded over
				// 0.4s.
				for (int j = 0; j < goList[_index].transform.childCount; j++)
				{
					if (j == 0)
					{
						for (int i = 0; i < goList[_index].transform.GetChild(0).childCount; i++)
						{
							goList[_index].transform.GetChild(0).GetChild(i).GetComponent<Image>().DOFade(0, 0.4f);
						}
					}
					else
					{
						goList[_index].transform.GetChild(j).GetComponent<Text>().DOFade(0, 0.4f);
				
					}

				}
				_index--;
				yield return new WaitForSeconds(0.1f);
			}
			// Reached when _index is -1, after all four rows have been sent off.
			if (_index < 0 && this.gameObject != null)
			{
				DestroyImmediate(this.gameObject);
			}
		}
	}

	public void BtnClickDown(GameObject go)
	{
		Button btn = go.gameObject.GetComponent<Button>();
		if (btn.enabled == true)
		{
			btn.transform.GetComponent<RectTransform>().DOScale(clickScale, 0.2f);
		}
	}

	public void BtnClickUpAndExit(GameObject go)
	{
		Button btn = go.gameObject.GetComponent<Button>();
		if (btn.enabled == true)
		{


			btn.transform.GetComponent<RectTransform>().DOScale(Vector3.one, 0.2f);


		}
	}

	public void CueClickAnim(GameObject go)
	{
		Text t = go.GetComponent<Text>();
		Color col = t.color;
		// Only a fully opaque text animates, so clicks during the fade are ignored. The original
		// colour is restored after hiding so the text shows again when reactivated.
		if (t.color.a != 1)
			return;

		Tweener t1 = t.DOFade(0f, 2);
		t1.onComplete = () =>
		{
			t.color = col;
			go.SetActive(false);
		};
	}

	public void GuideClickAnim(GameObject go)
	{
		// Pulses to 1.1 and back to 1, each step taking 0.1s.
		Tweener t1 = go.transform.DOScale(1.1f, 0.1f);


		t1.onComplete = () =>
		{
			go.transform.DOScale(1f, 0.1f);
		};
	}

	public override void OnMessage(IMessage kMsg)
	{
		switch (kMsg.Name)
		{
			case "Disappear":
				StartCoroutine(Disappear(goList));
				break;
			case "Appear":
				StartCoroutine(Appear(goList));
				break;
		}
	}

	void OnDestroy()
	{
		RemoveMessages(this, this.m_kMsgList);
	}

}
