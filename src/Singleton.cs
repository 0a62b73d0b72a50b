using UnityEngine;

//When extending, try not caching in Awake with references from in objects in scene, but from the Singleton itself.
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T _instance; 
	
	public static T Instance{
		
		get{
			if(_instance == null){
				_instance = FindObjectOfType<T>();
			}
			
			if(_instance == null)
			{
				GameObject obj = new GameObject(typeof(T).Name);
				obj.AddComponent<T>();
			}
			
			return _instance;
		}
		
	}
	
	public virtual void Awake () 
	{
		// A second instance destroys itself, leaving the first as the one that persists across
		// scene loads.
		if(_instance == null || _instance == this){
			_instance = this as T;
			DontDestroyOnLoad (this.gameObject);
		}else{
			Destroy(this.gameObject);
		}
	}
}
