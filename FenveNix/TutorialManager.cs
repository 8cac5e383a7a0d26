/*
 * Component with an empty Start and Update and no state.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
  


    void Start()
    {
        
    }

   
    void Update()
    {
       
    }

}
