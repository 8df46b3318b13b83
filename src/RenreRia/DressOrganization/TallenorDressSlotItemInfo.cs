/*
 * A slot: the body places an item occupies (one bit of slotMaskCode for each of 32 places) and,
 * per place, the layers it takes there (slotLayerMaskCodes, one byte of 8 layer bits per place).
 * A place with no layer bits is taken whole. Two items may be worn together when no place they
 * both occupy has a layer that both take. AddSlotItemInfo gathers the places and layers of other
 * items into this one, so one info can stand for all that is worn.
 */
using System;

namespace RenreRia.DressOrganization
{
[Serializable]
public class TallenorDressSlotItemInfo
{
    public const int SlotCount = 32;

    public string name;
    public int slotMaskCode;
    public byte[] slotLayerMaskCodes;

    public void AddSlotItemInfo(TallenorDressSlotItemInfo pOtherInfo)
    {
        if (pOtherInfo == null) {
            return;
        }

        byte[] tLayerMaskCodes = new byte[SlotCount];
        for (int i = 0; i < SlotCount; ++i) {
            tLayerMaskCodes[i] = (byte)(SlotLayerMaskCode(i) | pOtherInfo.SlotLayerMaskCode(i));
        }
        slotMaskCode |= pOtherInfo.slotMaskCode;
        slotLayerMaskCodes = tLayerMaskCodes;
    }

    public bool IsCompatible(TallenorDressSlotItemInfo pOtherInfo)
    {
        if (pOtherInfo == null) {
            return true;
        }

        int tSharedSlots = slotMaskCode & pOtherInfo.slotMaskCode;
        if (tSharedSlots == 0) {
            return true;
        }

        for (int i = 0; i < SlotCount; ++i) {
            if ((tSharedSlots & (1 << i)) == 0) {
                continue;
            }
            if ((SlotLayerMaskCode(i) & pOtherInfo.SlotLayerMaskCode(i)) != 0) {
                return false;
            }
        }
        return true;
    }

    // The layers taken in a place: none when the place is not occupied, all when it is occupied
    // and no layer is named.
    private byte SlotLayerMaskCode(int pSlot)
    {
        if ((slotMaskCode & (1 << pSlot)) == 0) {
            return 0;
        }
        if (slotLayerMaskCodes == null || slotLayerMaskCodes.Length <= pSlot || slotLayerMaskCodes[pSlot] == 0) {
            return byte.MaxValue;
        }
        return slotLayerMaskCodes[pSlot];
    }
}

}
