/*
 * Serializable set of Wwise events for the options panel; the rows post them at the main camera's
 * object.
 */
using System;
using UnityEngine;

namespace ElleLia.VF.Options.Presentation
{
  [Serializable]
  public class OptionsPanelSFXCollection
  {
    public AK.Wwise.Event SelectButtonSFX;
    public AK.Wwise.Event ChangeValueButtonSFX;
    public AK.Wwise.Event TabButtonSFX;
    public AK.Wwise.Event KeybindButtonSFX;
  }
}
