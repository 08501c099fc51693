/*
 * Picks n distinct values from 0 to max - 1 in random order.
 */
using UnityEngine;

public class RandomSequencedIndex : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	public int[] RandomSeqIndices(int max, int n) {
   		int[] i = new int[max];
    	for(int j = 0; j < max; j++)
       		i[j] = j;
		
    	int[] t = new int[n];
    	for(int j = 0; j < n; j++) {
       		int index = Random.Range(0, max - j);
       		t[j] = i[index];
       		
       		// Shifting the tail left removes the drawn value, so it cannot repeat.
       		for(int k = index; k < max - j - 1; k++)
           		i[k] = i[k + 1];
   		}
		
   		return t;
	}
}
