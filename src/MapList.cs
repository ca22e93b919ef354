/*
 * Builds one button per map in the assigned MapListAsset, labelled with the map's name, that asks
 * the scene's SceneController to load that map.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapList : MonoBehaviour
{
	public GameObject buttonPrefab;
	public RaceForNuts.MapListAsset maps;

	void Start(){
		foreach(var map in maps.mapsList){
			var item = GameObject.Instantiate(buttonPrefab);
			item.transform.SetParent(transform, false);
			// foreach gives each iteration its own map variable, so every listener loads its own
			// map.
			item.GetComponent<Button>().onClick.AddListener(() => {
				GameObject.FindObjectOfType<SceneController>().LoadMap(map);
			});
			item.GetComponentInChildren<Text>().text = map.name;
		}
	}
}
