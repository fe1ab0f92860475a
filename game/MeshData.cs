/*
 * Pairs a position queue with a rotation queue that are consumed in step. Count reads only the
 * position queue, and reading DequeuePos or DequeueRot removes an element. AddQueue does nothing
 * when either queue is null, as in a default-constructed struct.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public struct MeshData
{
    public Queue<Vector3> position;
    public Queue<Quaternion> rotation;

    public MeshData(Queue<Vector3> position, Queue<Quaternion> rotation)
    {
        this.position = position;
        this.rotation = rotation;
    }

    public int Count { get { return position.Count; } }

    public Vector3 DequeuePos { get { return position.Dequeue(); } }

    public Quaternion DequeueRot { get { return rotation.Dequeue(); } }

    public void AddQueue(Vector3 position, Quaternion rotation)
    {
        if (this.position != null && this.rotation != null)
        {
            this.position.Enqueue(position);
            this.rotation.Enqueue(rotation);
        }
    }
}
