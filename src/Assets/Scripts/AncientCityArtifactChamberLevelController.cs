/*
 * Empty subclass; all of its behaviour comes from LevelController.
 */
using UnityEngine;

public class AncientCityArtifactChamberLevelController : LevelController {
}
