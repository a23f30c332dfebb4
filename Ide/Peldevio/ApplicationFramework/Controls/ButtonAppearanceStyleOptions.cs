namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The shape of a button's corners: square (Default), all rounded, rounded on one side or at
    /// one corner, or angular.
    /// </summary>
    public enum ButtonAppearanceStyleOptions
    {
        Default,
        Rounded,
        RoundedLeft,
        RoundedRight,
        RoundedTop,
        RoundedBottom,
        RoundedTopLeft,
        RoundedTopRight,
        RoundedBottomLeft,
        RoundedBottomRight,
        Angular
    }
}
