/*
 * Serializable clothing flags and tie choice that PersonBase reads to set Spine attachments.
 */
using System;

[Serializable]
public class ClothesSettings
{
    public bool isHatActive;
    public bool isShoesActive;
    public bool isBackpackActive;
    public bool isLoungerActive;
    public TieType tieType;
}
