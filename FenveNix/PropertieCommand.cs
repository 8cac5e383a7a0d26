/*
 * Undoable change of one numeric property, applying the new or previous value through the points
 * card that made the change.
 */
using System.Buffers.Text;
using UnityEngine;

public class PropertieCommand : ICommand
{
    float lastValue;
    float currentValue;

    PropertyBase baseProperties;

    DetailedPointsCard card;
    /// <summary>
    /// Takes the current value first and the previous value second, the reverse of the naming
    /// commands.
    /// </summary>
    public void InitializeCommand(float current, float last, PropertyBase baseProp, DetailedPointsCard card)
    {
        lastValue = last;
        currentValue = current;
        baseProperties = baseProp;
        this.card = card;
        Debug.Log("InitializeCommand -> ~PropertieCommand");
        return;
    }

    public void Execute()
    {
        card.PropertieCommand(currentValue, baseProperties);
        Debug.Log("Execute -> ~PropertieCommand");

    }

    public void Undo()
    {
        card.PropertieCommand(lastValue, baseProperties);
        Debug.Log("Undo -> ~PropertieCommand");

    }
}
