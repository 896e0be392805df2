using UnityEngine;

public partial class StaticNotepadController
{
	// Shows the phase's objective line on the notepad, with the item count beside it for the item-counter mechanic
	void Setup(int phase)
	{
		ObjectsCalculator calculator = LevelTransitionsController.references.calculator;
		bool counter = calculator != null && calculator.phases.Length > phase && calculator.GetMechanicType(phase) == ObjectsCalculator.eMechanicType.ItemCounter;

		Enable(counter);
		if (!counter)
		{
			return;
		}

		line = calculator.GetObjectivesString(phase);
		GUIStyle style = LevelTransitionsController.references.guiController.inGameGUISkin.customStyles[22];
		width = style.CalcSize(new GUIContent(line)).x;

		r = new Rect(40.0f, 40.0f, width, 40.0f);
		r2 = new Rect(r.xMax + 10.0f, 40.0f, 60.0f, 40.0f);
	}
}
