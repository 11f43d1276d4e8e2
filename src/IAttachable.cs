/*
 * Places a newly cloned part object on the GameObject that holds it.
 */
using UnityEngine;

public interface IAttachable
{
    void Attach(GameObject part);
}
