/*
 * Holds the banner sprite and click action for one MoreGame entry.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Game.UI.Views.Settings
{
    public class MoreGameData
    {
        public Action   action;
        public Sprite   Image;
    }
}
