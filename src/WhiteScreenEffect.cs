using UnityEngine;

/// <summary>
/// The white full-screen flash of the bloody effect: DamagedScreen's fade, reached through st.
/// </summary>
public class WhiteScreenEffect : DamagedScreen {

	public static WhiteScreenEffect st;
	
	void Awake(){
		st = this;
	}
}
