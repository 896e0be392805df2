/*
 * Links the edge slots of a numRows by numCols grid of pieces once at start, so that each slot's
 * validSlot names the slot it must meet on the neighbouring piece. Slots on the outer border get
 * no partner.
 */
using UnityEngine;

public class PuzzleOrganizer : MonoBehaviour
{
	public int numRows = 4;
	public int numCols = 5;
	
	// Use this for initialization
	void Start ()
	{
		Component[] puzzleElements = new Component[numRows * numCols];
		
		// store localizations by the Unity editor puzzle names
		for(int i = 0; i < puzzleElements.Length; i++)
			puzzleElements[i] = transform.FindChild("Puzzle " + (i+1).ToString()).GetComponent(typeof(PuzzleElementController));
		
		// now iterating around neighborhood to set up links
		for(int k = 0; k < puzzleElements.Length; k++)
		{
			// Row-major index: with 5 columns, k 7 is row 1, column 2, its north neighbour is k 2
			// and its east neighbour k 8.
			int row = k/numCols;
			int col = k%numCols;
			
			PuzzleElementController piece = (PuzzleElementController)puzzleElements[k];
			
			// Each link is written from both sides, and every interior edge is visited once from
			// each piece, so the second visit rewrites the same pair.
			if (row > 0)
			{
				PuzzleSlot slotN = (PuzzleSlot)piece.transform.FindChild("SlotN").GetComponent(typeof(PuzzleSlot));
				
				int tn = (row-1)*numCols + col;
				PuzzleElementController pieceN = (PuzzleElementController)puzzleElements[tn];
				PuzzleSlot slotS = (PuzzleSlot)pieceN.transform.FindChild("SlotS").GetComponent(typeof(PuzzleSlot));
				
				slotN.validSlot = slotS;
				slotS.validSlot = slotN;
			}
			
			if (row < numRows - 1)
			{
				PuzzleSlot slotS = (PuzzleSlot)piece.transform.FindChild("SlotS").GetComponent(typeof(PuzzleSlot));
				
				int ts = (row+1)*numCols + col;
				PuzzleElementController pieceS = (PuzzleElementController)puzzleElements[ts];
				PuzzleSlot slotN = (PuzzleSlot)pieceS.transform.FindChild("SlotN").GetComponent(typeof(PuzzleSlot));
				
				slotS.validSlot = slotN;
				slotN.validSlot = slotS;
			}
			
			if (col > 0)
			{
				PuzzleSlot slotW = (PuzzleSlot)piece.transform.FindChild("SlotW").GetComponent(typeof(PuzzleSlot));
				
				int rw = row*numCols + col - 1;
				PuzzleElementController pieceW = (PuzzleElementController)puzzleElements[rw];
				PuzzleSlot slotE = (PuzzleSlot)pieceW.transform.FindChild("SlotE").GetComponent(typeof(PuzzleSlot));
				
				slotW.validSlot = slotE;
				slotE.validSlot = slotW;
			}

			if (col < numCols - 1)
			{
				PuzzleSlot slotE = (PuzzleSlot)piece.transform.FindChild("SlotE").GetComponent(typeof(PuzzleSlot));
				
				int re = row*numCols + col + 1;
				PuzzleElementController pieceE = (PuzzleElementController)puzzleElements[re];
				PuzzleSlot slotW = (PuzzleSlot)pieceE.transform.FindChild("SlotW").GetComponent(typeof(PuzzleSlot));
				
				slotE.validSlot = slotW;
				slotW.validSlot = slotE;
			}				
		}
		
		// all done, don't double-check!
		this.enabled = false;
	}
}
