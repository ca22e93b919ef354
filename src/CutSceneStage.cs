/*
 * One cutscene step. A null sprite or a null mapState leaves that part of the display unchanged,
 * and a plain string converts to a message-only stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class CutSceneStage
	{
		public string message;
		public Sprite actorImage;
		public Sprite mapImage;
		public bool? mapState;

		public static implicit operator CutSceneStage(string message)
		{
			return new CutSceneStage {message = message};
		}
	}
