/*
 * Lets the player drag a hammer onto the cube grid to smash a filled cell. A press shows the
 * hammer if hammerCount is above zero; otherwise it opens CubeModeToolPanel with tool type 0.
 * Releasing over a filled cell spends one hammer and plays the swing. After 0.4 s it calls
 * OnUsingHammer with that row and column and resets the hammer.
 */
using System.Collections;
using System.Collections.Generic;
using Ixberex;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SydaTia.Game
{
	public class HammerTool : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		[SerializeField] 
		private RectTransform m_HammerRect;

		[SerializeField] 
		private Image m_HammerImg;
		
		[SerializeField]
		private Animation m_Anim;
		
		[SerializeField] 
		private Canvas m_Canvas;
		/// <summary>
		/// Set on every press; it gates drag and release, so nothing happens when the press found
		/// no hammers.
		/// </summary>
		private bool m_CanUseHammer;
		
		public void OnDrag(PointerEventData eventData)
		{
			if (!m_CanUseHammer)
			{
				return;
			}
			Vector2 pos = Vector2.zero;
			RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.rectTransform(),eventData.position,m_Canvas.worldCamera,out pos );
			// Keeps the hammer 200 local units above the pointer, in the same local space the
			// press uses.
			m_HammerRect.anchoredPosition = pos + Vector2.up*200;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			TMonoSingleton<AudioMgr>.S.PlaySound("default_Btn");
			if (TSingleton<GameDataMgr>.S.GetCubeModeData().hammerCount > 0)
			{
				m_CanUseHammer = true;
				m_HammerImg.enabled = true;
				Vector2 pos = Vector2.zero;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(transform.rectTransform(),eventData.position,m_Canvas.worldCamera,out pos );
				m_HammerRect.anchoredPosition = pos + Vector2.up * 200;
			}
			else
			{
				m_CanUseHammer = false;
				TMonoSingleton<UIMgr>.S.OpenPanel(UIID.CubeModeToolPanel,0);
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			if(!m_CanUseHammer)
				return;
			// Converts the hammer's UI position to screen space through the canvas camera, then to
			// world space through Camera.main, for the grid lookup.
			var worldPos = Camera.main.ScreenToWorldPoint(m_Canvas.worldCamera.WorldToScreenPoint(m_HammerRect.transform.position));
			int row = -1;
			int col = -1;
			if (TMonoSingleton<CubeGameProgressMgr>.S.CheckGridFilledByPosition(worldPos, out row, out col))
			{
				m_Anim.Play();
				// Spent on release, not after the swing, so a press during the swing sees it gone.
				TSingleton<GameDataMgr>.S.GetCubeModeData().OnHammerCountRefresh(-1);
				StartCoroutine(UseHammer(row, col));
			}
			else
			{
				// A release that misses the grid snaps the hammer back and hides it without
				// spending a use.
				m_HammerRect.localPosition = Vector3.zero;
				m_HammerImg.enabled = false;
			}
				
		}

		private IEnumerator UseHammer(int row, int col)
		{
			yield return new WaitForSeconds(0.4f);
			TMonoSingleton<CubeGameProgressMgr>.S.OnUsingHammer(row,col);
			m_HammerRect.localPosition = Vector3.zero;
			m_HammerImg.enabled = false;
			m_Anim.Stop();
			m_HammerImg.transform.localRotation = Quaternion.identity;
		}
	}
}
