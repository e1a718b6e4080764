/*
 * Passes a List<Trida2> to doStuff, whose Trida1 constraint accepts it because T is inferred as
 * Trida2; doStuff has an empty body.
 */
using UnityEngine;
using System.Collections.Generic;

public class Trida1  : Object {
	public int a1=0;
}

public class Trida2 : Trida1 {}

public class listTest : MonoBehaviour {
	public List<Trida1> list1;
	public List<Trida2> list2;
	
	void Start(){
		list1 = new List<Trida1>();
		list2 = new List<Trida2>();
		
		doStuff(list2);
		
	}
	
	public void doStuff<T>(List<T> listik) where T: Trida1{
		
	}


}
