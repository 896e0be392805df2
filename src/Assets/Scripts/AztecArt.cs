/*
 * Level controller whose Start does nothing; the rest is inherited from LevelController.
 */
using UnityEngine;

public class AztecArt : LevelController {
	
	void Start() {
	}
}
