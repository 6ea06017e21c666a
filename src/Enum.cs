/*
 * Shared type definitions: callback delegate shapes, the SettingModel struct that carries every
 * user preference and saved record as one value, and the enums for cube pieces, axes, turn
 * directions, cube sizes and setting keys. Axis and Direction share a numbering scheme, and
 * CubeSize values are offsets from the smallest cube.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using DG.Tweening;

public delegate void ActionCallback();
/// <summary>
/// Handlers receive the whole SettingModel, so they see every setting at once rather than only the
/// value that changed.
/// </summary>
public delegate void SettingCallback(SettingModel model);
public delegate void InputCallback(String inputString);

/// <summary>
/// Because this is a struct, assignment copies it, so a changed model must be stored back into its
/// owner's field for the change to persist.
/// </summary>
[Serializable]
public struct SettingModel
{
    /// <summary>
    /// Each field is stored under its own SettingType entry; add or remove both together.
    /// </summary>
    public String                           fuckADToken;
    public Boolean                          showAssistCamera;
    public Boolean                          showSound;
    public Boolean                          showTimer;
    public Boolean                          showDoneHighLight;
    public Boolean                          showLandscape;
    public Boolean                          firstUsedScrambleCode;
    public Boolean                          firstUsedStyleSetting;
    public Boolean                          firstUsedColorSetting;
    public Single                           rotationTime;
    public Int32                            scrollVelocity;
    public Single                           assistCameraSize;
    public i18n.Language                    language;
    public CubeSize                         cubeSize;
    public Ease                             easeType;
    public JSONCubeStyles                   cubeStyles;
    public JSONCubeStyle                    currentCubeStyle;
    public JSONRanks                        ranks;
    public JSONColorsConfigs                colorsConfigs;
    public JSONColorsConfig                 currentColorsConfig;
}

public enum CubeType     {  Face = 0,       Edge = 1,                                  }
public enum Axis         {  X = 1,          Y = 2,          Z = 3                      }
/// <summary>
/// Opposite directions are negatives of each other, and the absolute value matches the Axis number:
/// Left and Right are ±1 like X, Down and Up are ±2 like Y, and Fornt and Back are ±3 like Z.
/// </summary>
[Serializable] public enum Direction 
                         {  None = 0,     
                            Left = -1,      Right = 1,      Down = -2,      Up = 2,
                            Fornt = -3,     Back = 3                                   }
/// <summary>
/// Each value is the cube's edge length minus two, for example x3 = 1 and x7 = 5.
/// </summary>
public enum CubeSize     {  x2 = 0,         x3 = 1,         x4 = 2,         x5 = 3, 
                            x6 = 4,         x7 = 5                                     }
public enum SettingType  {  FuckAD = 0,     CubeSize = 1,   AssistCamera = 2
                         ,  Sound = 3,      Timer = 4,      DoneHighLight = 5
                         ,  Landscape = 6,  RotationTime = 7,  ScrollVelocity = 8
                         ,  AassistCameraSize = 9,         Language = 10
                         ,  EaseType = 11,  Rank = 12,      FirstUsedScrambleCode = 13
                         ,  FirstUsedStyleSetting = 14
                         ,  FirstUsedColorSetting = 15
                         ,  CubeStyles = 16
                         ,  CurrentCubeStyle = 17
                         ,  ColorsConfigs = 18
                         ,  CurrentColorsConfig = 19
}
