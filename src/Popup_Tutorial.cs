/*
 * Presents the tutorial as pages laid out side by side that slide one window width per swipe.
 * Awake collects the child textures, lays them out and sizes the background. OnDrag turns an
 * accumulated drag into a queued direction. A coroutine started in Start applies that direction
 * each frame once no slide is running. OnDragEnd re-arms dragging, and Got It notifies the
 * tutorial manager before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Popup_Tutorial : AlphaPopupBase
{
	// Field ------------------------------------------
	private List<UITexture> textureList = new List<UITexture>();
	/// <summary>
	/// Minimum accumulated drag length, in drag-delta units, before a swipe counts.
	/// </summary>
	private float swipeLength = 80f;

	private Vector2 dragStartPos = Vector2.zero;
	private Vector2 dragCurrentPos = Vector2.zero;
	private Vector2 subPos = Vector2.zero;
	private bool bCanDrag;
	private bool bSetDragStartPos;

	/// <summary>
	/// Index of the visible page, from 0 to Count-1; moves past either end are refused.
	/// </summary>
	private int currentSelectTextureIndex;
	private int targetIndex;
	
	private UISprite bgSprite;
	private	bool bMoving;
	/// <summary>
	/// Queued by OnDrag, then consumed and reset to None by the coroutine.
	/// </summary>
	private	MoveDirection nextMoveDir;

	private UISprite SelfBGSprite
	{
		get
		{
			if(null == bgSprite)
			{
				bgSprite = FindInChild("Sprite (BG)").GetComponent<UISprite>();
			}
			return bgSprite;
		}
	}

	void Awake()
	{
		base.Awake();
		
		Utility.FindComponentNSetList<UITexture>(transform, textureList);
		
		if(textureList.Count > 0)
		{
			bCanDrag = true;
			SetTextures();
		}
		else
		{
			bCanDrag = false;
		}

		SelfBGSprite.width = (int)Utility.WindowSize.x;
		SelfBGSprite.height = (int)Utility.WindowSize.y;
	}

	void Start ()
	{
		StartCoroutine(MoveSequenceCoroutine());
	}

	void OnDrag(Vector2 delta)
	{
		if(bCanDrag == false) return;
		
		if(bSetDragStartPos == false)
		{
			// The first delta becomes the start point, so subPos measures the drag after that
			// first step.
			dragStartPos = delta;
			bSetDragStartPos = true;
		}

		dragCurrentPos = dragCurrentPos + delta;
		subPos = dragCurrentPos - dragStartPos;

		// Example: a start of (-5,0) and a summed drag of (-90,10) give subPos (-85,10), about
		// 85.6 long, which passes the 80 check. Its normalized x is about -0.99, which queues
		// Right.
		if(subPos.magnitude < swipeLength) return;

		subPos.Normalize();

		// A swipe needs a normalized x of at least 0.5 in size, which is within 60 degrees of
		// horizontal; steeper drags queue nothing and dragging continues. A leftward drag moves to
		// the next page.
		if (subPos.x <= -0.5f)
		{
			nextMoveDir = MoveDirection.Right;

			// Blocks further swipes until OnDragEnd, so one drag queues at most one move.
			bCanDrag = false;
		}
		else if (subPos.x >= 0.5f)
		{
			nextMoveDir = MoveDirection.Left;

			bCanDrag = false;
		}
	}

	private void MoveRight()
	{
		if((textureList.Count) > (currentSelectTextureIndex + 1))
        {
        	currentSelectTextureIndex = currentSelectTextureIndex + 1;

			bMoving = true;

			for(int i = 0; i< textureList.Count; i++)
			{
				Transform tObject = textureList[i].transform;
				// Every page shifts one window width to the left over 0.5s; each tween's
				// completion clears bMoving.
				float tDestX = tObject.localPosition.x - Utility.WindowSize.x;
				tObject.DOLocalMoveX(tDestX, 0.5f, false)
					.SetEase(Ease.OutQuad)
					.OnComplete(()=> bMoving = false);
			}
        }
	}

	private void MoveLeft()
	{
		if(currentSelectTextureIndex > 0)
        {
			currentSelectTextureIndex = currentSelectTextureIndex - 1;

			bMoving = true;
			
			for(int i = 0; i< textureList.Count; i++)
			{
				Transform tObject = textureList[i].transform;
				float tDestX = tObject.localPosition.x + Utility.WindowSize.x;
				tObject.DOLocalMoveX(tDestX, 0.5f, false)
					.SetEase(Ease.OutQuad)
					.OnComplete(()=> bMoving = false);
			}
        }
	}

	private void OnDragEnd()
	{
		// Clears the accumulator and the start flag, so the next drag is measured from scratch.
		dragCurrentPos = Vector2.zero;
		bSetDragStartPos = false;
		bCanDrag = true;
	}

	private void SetTextures()
	{
		float tWinWidth = 0;

		for(int i = 0; i< textureList.Count; i++)
		{
			// Page i sits at x = i × window width; for a width of 720, page 2 sits at 1440.
			tWinWidth = Utility.WindowSize.x * i;

			UITexture t = textureList[i];
			t.width = 720;
			t.height = 1280;
			
			Transform tObject = t.transform;
			tObject.localPosition = new Vector3(tWinWidth, 0f);
		}
	}
	
	IEnumerator MoveSequenceCoroutine()
	{
		while(true)
		{
			yield return null;
			
			// While a slide runs, the queued direction waits instead of being dropped.
			if(bMoving) continue;

			if(nextMoveDir != MoveDirection.None)
			{
				if(nextMoveDir == MoveDirection.Left)
				{
					MoveLeft();
				}
				else if (nextMoveDir == MoveDirection.Right)
				{
					MoveRight();
				}

				// Cleared even when the move was refused at an end page.
				nextMoveDir = MoveDirection.None;
			}
		}
	}
	
	private void OnClick_GotIt()
	{
		// The manager's OnClick_Ok is invoked by name through SendMessage, only when a
		// TutorialManager exists.
		if(SceneSingleton<TutorialManager>.Instance != null)
			SceneSingleton<TutorialManager>.Instance.SendMessage("OnClick_Ok");
		
		MoveOut();
	}
}
