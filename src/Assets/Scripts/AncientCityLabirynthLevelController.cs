/*
 * Empty subclass; all of its behaviour comes from LabirynthLevelController.
 */
using UnityEngine;

public class AncientCityLabirynthLevelController : LabirynthLevelController {
}
