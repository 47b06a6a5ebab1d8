/*
 * Declares one parameterless Draw method for implementing types to provide.
 */
using UnityEngine;

public interface IGui {	
	void Draw ();
}
