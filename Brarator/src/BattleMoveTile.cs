/*
 * Holds a fighter action for a movement tile and writes its cost to every cost label, blank when
 * the cost is zero or less.
 */
using Brarator.Unity;
using ThePit.Logic.Battles;
using UnityEngine;
using TMPro;

public class BattleMoveTile : SbBehaviour
{
	public TextMeshPro[] CostTexts;

	public FighterAction Action { get; set; }

	public void SetCost(int value)
	{
		foreach(var text in CostTexts)
		{
			text.text = value <= 0 ? string.Empty : value.ToString();
		}
	}
}
