/*
 * Plays a queue of cutscene stages. Show replaces the queue, applies the first stage immediately
 * and removes it from the queue. UpdateMessageText applies and removes the next stage. Skip hides
 * the actor once the queue is empty and otherwise fires the animator's "Skip" trigger. Hide raises
 * Completed. Awake plays the stages set in the inspector, or hides when there are none.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


	public class CutSceneActorScript : MonoBehaviour, ICutSceneActor
	{
		public TextMeshProUGUI messageField;
		public Animator animator;
		public Image actorImage;
		public Image mapImage;

		public List<CutSceneStage> stages = new List<CutSceneStage>();

		public event Action Completed;

		public void Awake()
		{
			if (stages.Count == 0)
				Hide();
			else
				Show(stages.ToArray());
		}

		public void Show(CutSceneStage[] stages)
		{
			animator.SetBool("MapState", false);
			this.stages.Clear();
			animator.SetBool("Active", true);
			this.stages.AddRange(stages);
			// The parameter array is indexed directly, so an empty array throws
			// IndexOutOfRangeException.
			ApplyScene(stages[0]);
			this.stages.RemoveAt(0);
		}

		private void ApplyScene(CutSceneStage stage)
		{
			messageField.text = LocalizationDB.Localize(stage.message);
			if (stage.actorImage != null)
				actorImage.sprite = stage.actorImage;
			if (stage.mapImage != null)
				mapImage.sprite = stage.mapImage;
			// A null mapState keeps the MapState value from Show or from an earlier stage.
			if (stage.mapState != null)
				animator.SetBool("MapState", stage.mapState.Value);

			MessageHandler.Instance.Processing(stage.message);
			
			
			Debug.LogFormat("Dialog message: {0}", stage.message);
		}

		private void UpdateMessageText()
		{
			if (stages.Count == 0) return;
			ApplyScene(stages[0]);
			stages.RemoveAt(0);
		}
		
		public void Hide()
		{
			animator.SetBool("Active", false);
			Completed.SafeInvoke();
		}
		
		public void Skip()
		{
			if (stages.Count == 0)
				Hide();
			else
				animator.SetTrigger("Skip");
		}
	}
