/*
 * Holds the state of one dressing step: the slot info already dressed before the step, and the
 * icon items available under each UI category. Callers register categories through
 * AddAvailableIconItemDatas, merge earlier dressing into the baseline with AddDressedSlotInfo, and
 * test candidate items against that baseline. DressedSlotInfo returns the baseline while no
 * category is registered. Otherwise it combines what the shared dress controller collects for each
 * registered category.
 */
using System.Collections.Generic;
internal class GameDressUICategoryStepData{
	public GameDressUICategoryStepData(){
		// The baseline starts with mask code 0 and a 32-byte layer mask array, so compatibility
		// checks have data before any slot info is added.
		LastStepDressedSlotInfo = new RenreRia.DressOrganization.TallenorDressSlotItemInfo();
		LastStepDressedSlotInfo.slotMaskCode = 0;
		LastStepDressedSlotInfo.slotLayerMaskCodes = new byte[32];
		
		AvailableIconItemDatas = new Dictionary<RenreRia.DressOrganization.TallenorUIDressCategoryData,
												List<RenreRia.DressOrganization.TallenorDressIconCategoryItemData>>();
	}
	RenreRia.DressOrganization.TallenorDressSlotItemInfo LastStepDressedSlotInfo{get;set;}
	
	// UICategory -> icon item datas;
	Dictionary<RenreRia.DressOrganization.TallenorUIDressCategoryData, 
				List<RenreRia.DressOrganization.TallenorDressIconCategoryItemData>> AvailableIconItemDatas{get;set;}

	public void AddAvailableIconItemDatas(RenreRia.DressOrganization.TallenorUIDressCategoryData pUICategoryData,
											List<RenreRia.DressOrganization.TallenorDressIconCategoryItemData> pIconItemDatas){
		if(pUICategoryData == null){
			return;
		}

		// Null or empty lists are ignored, so every registered category has at least one item, and
		// a later non-empty list replaces the earlier one.
		if(pIconItemDatas == null || pIconItemDatas.Count <= 0){
			return;
		}
		
		if(AvailableIconItemDatas.ContainsKey(pUICategoryData)){
			AvailableIconItemDatas[pUICategoryData] = pIconItemDatas;
		}else{
			AvailableIconItemDatas.Add(pUICategoryData, pIconItemDatas);
		}
	}

	
	/// <summary>
	/// An unregistered category yields null rather than an empty list.
	/// </summary>
	public List<RenreRia.DressOrganization.TallenorDressIconCategoryItemData> GetAvailableIconItemDatas(RenreRia.DressOrganization.TallenorUIDressCategoryData pUICategoryData){
		if(!AvailableIconItemDatas.ContainsKey(pUICategoryData)){
			return null;
		}
		return AvailableIconItemDatas[pUICategoryData];
	}
	
	/// <summary>
	/// Returns null, not an empty list, when nothing is registered; otherwise a new list copied
	/// from the keys, so callers can change it without touching the dictionary.
	/// </summary>
	public List<RenreRia.DressOrganization.TallenorUIDressCategoryData> AvailableUICategoryDatas{
		get{
			if(!HasAvailableIconItemData){
				return null;
			}
			
			return new List<RenreRia.DressOrganization.TallenorUIDressCategoryData>(AvailableIconItemDatas.Keys);
		}
	}
	public bool HasAvailableIconItemData{
		get{
			return AvailableIconItemDatas.Count > 0;
		}
	}
	
	public void AddDressedSlotInfo(RenreRia.DressOrganization.TallenorDressSlotItemInfo pOtherSlotInfo){
		LastStepDressedSlotInfo.AddSlotItemInfo(pOtherSlotInfo);
	}
	
	public bool IsCompatibleWithCategoryData(RenreRia.DressOrganization.TallenorDressCategoryItemPackData pCategoryData){
		return LastStepDressedSlotInfo.IsCompatible(pCategoryData.LinkedSlotItemInfo);
	}
	
	public bool IsCompatibleWithIconItemData(RenreRia.DressOrganization.TallenorDressIconCategoryItemData pItemData){
		return LastStepDressedSlotInfo.IsCompatible(pItemData.linkedSlotItemInfo);
	}
	
	public RenreRia.DressOrganization.TallenorDressSlotItemInfo DressedSlotInfo{
		get{
			if(AvailableIconItemDatas.Count <= 0){
				// The baseline object itself is returned here, not a copy.
				return LastStepDressedSlotInfo;
			}
			
			RenreRia.DressOrganization.TallenorDressSlotItemInfo slotInfo = null;
			
			RenreRia.DressOrganization.TallenorDressController dressController = RenreRia.DressOrganization.TallenorDressController.SharedController;
			foreach(RenreRia.DressOrganization.TallenorUIDressCategoryData uiData in AvailableIconItemDatas.Keys){
				RenreRia.DressOrganization.TallenorDressSlotItemInfo slotInfoOfUICategory = dressController.CollectDressedUICategorySlotInfo(uiData);
				
				// The first category's collected info becomes the accumulator, and each later
				// category's info is merged into it through AddSlotItemInfo.
				if(slotInfo == null){
					slotInfo = slotInfoOfUICategory;
				}else{
					slotInfo.AddSlotItemInfo(slotInfoOfUICategory);
				}
			}
			
			return slotInfo;
		}
	}
}
