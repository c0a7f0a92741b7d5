using UnityEngine;

/// <summary>
/// The jobs of the "dummy_items" queue (the trade-ins being made), with their progress and
/// speed-ups.
/// </summary>
public class DummyItemJobsPage : MonoBehaviour
{
	public InTrainingList inTrainingList;
}
