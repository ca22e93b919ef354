/*
 * Quest list asset with append, sort by id, and lookup by index or id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Game
{
	[CreateAssetMenu(menuName = "Create quests list", fileName = "QuestsList")]
	public class Quests : ScriptableObject
	{
		[SerializeField, HideInInspector]
		private List<QuestsController.QuestData> _questsDatas;

		public int Size
		{
			get
			{
				return _questsDatas.Count;
			}
		}

		public void Add(QuestsController.QuestData data)
		{
			_questsDatas.Add (data);	
		}

		public void OrderBy()
		{
			// Replaces the list with a new one sorted ascending by id; entries with equal ids keep
			// their order.
			_questsDatas = _questsDatas.OrderBy (e => e.id).ToList ();
		}

		public QuestsController.QuestData GetByIndex(int index)
		{
			return _questsDatas [index];
		}

		public QuestsController.QuestData GetById(int id)
		{
			// Returns the type's default value when no entry matches.
			return _questsDatas.FirstOrDefault (e => e.id == id);
		}
	}
}
