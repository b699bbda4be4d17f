using UnityEngine;

public class PhoneTest : MonoBehaviour 
{
    private bool phoneOpen;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {   
        if(Input.GetKeyDown(KeyCode.P))
        {
            if(phoneOpen == true)
            {
                phoneOpen = false;
            }
            else
            {
                phoneOpen = true;
            }
        }
    }
}
