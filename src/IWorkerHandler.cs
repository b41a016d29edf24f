/*
 * Receives a worker when it reaches a position it was sent to.
 */
using UnityEngine;

public interface IWorkerHandler  {
	void WorkerArrivedToPosition(Worker worker);
}
