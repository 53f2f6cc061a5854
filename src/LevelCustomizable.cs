/// <summary>
/// Serializable lock flag for one level, cleared when bought.
/// </summary>
[System.Serializable]
public class LevelCustomizable {
	public bool locked = true;

	public LevelCustomizable(bool locked){
		this.locked = locked;
	}

	public void Buy(){
		locked = false;
	}
}
