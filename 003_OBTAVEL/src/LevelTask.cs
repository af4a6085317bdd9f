/*
 * Serializable list of object tasks. The copy constructor keeps the reference task's types in the
 * same order and sets every count to 0.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelTask
{
    public List<HObjectTask> objectTasks;

    public LevelTask(LevelTask etalonTask)
    {
        this.objectTasks = new List<HObjectTask>();

        foreach (var task in etalonTask.objectTasks)
            this.objectTasks.Add(new HObjectTask(task.type, 0));
    }
}
