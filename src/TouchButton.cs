/*
 * ButtonFactory always returns a ClickButton, and both button classes forward presses and releases
 * to m_Button, hit-testing against m_Rect.
 */
using System;
using UnityEngine;

public class ButtonFactory
{
    public static AbstractButton GetPlatformSpecificButtonImplementation()
    {
            return new ClickButton();
    }
}

class TouchButton : ClickButton
{

    bool m_Pressed = false;


    public override void Update()
    {
        // Mouse logic runs first. A touch that begins inside m_Rect presses the button, which
        // stays pressed while any touch lies inside and is released once none does.
        base.Update();

        for (int i = 0; i < Input.touchCount; ++i)
        {
            Touch touch = Input.GetTouch(i);

            if (m_Rect.Contains(touch.position))
            {
                if (m_Pressed)
                {
                    return;
                }


                if (touch.phase == TouchPhase.Began)
                {
                    m_Button.Pressed();
                    m_Pressed = true;
                    return;
                }
            }
        }

        if (m_Pressed)
        {
            m_Button.Released();
            m_Pressed = false;
        }
    } 
}

class ClickButton : AbstractButton
{

    bool pressed;

    public override void Update()
    {

        if (m_Rect.Contains(Input.mousePosition))
        {
            if (Input.GetMouseButtonDown(0) && !pressed)
            {
                pressed = true;
                m_Button.Pressed();
                return;
            }
        }

        // Release is checked anywhere on screen, so dragging out of the rect before letting go
        // still releases.
        if (Input.GetMouseButtonUp(0) && pressed)
        {
            pressed = false;
            m_Button.Released();
        }
    }
}
