namespace AlletraSteamP2PBase
{
    //first byte of every packet, tells which syncScript Rec method reads it
    public enum msgType : byte
    {
        playerPos, playerAnim, radioChannel, time, playerOutfit, askPlayerOutfit, mapStuff, itemPosPlayer, carPosGlobal, itemPosGlobal, itemPosLocal,
        partcondition, rndType, food, ammo, push, weapon, weaponShot, color, breakable, dmgPlayer, soundplay, licenseplate, velocity, carVelocity, bus,
        askItemData, removeItem, askStartStuff, carValues, carHandbrake, usable, fluid, attachable, askPoiData, ragdoll, aiSound, aiState, askItemPos, stepSound, outfit
    }
}
