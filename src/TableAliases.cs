// The Table-namespace tables that global files use without qualification. Aliases instead of `using Table;`,
// which would make `String` ambiguous next to `using System;`.
global using data_RoleBase = Table.data_RoleBase;
global using data_RoleBaseManager = Table.data_RoleBaseManager;
global using data_SkillBase = Table.data_SkillBase;
global using data_SkillBaseManager = Table.data_SkillBaseManager;
global using data_Shop = Table.data_Shop;
global using data_ShopManager = Table.data_ShopManager;
global using data_ShoplItem = Table.data_ShoplItem;
global using data_ShoplItemManager = Table.data_ShoplItemManager;
global using data_StoryCity = Table.data_StoryCity;
global using data_StoryCityManager = Table.data_StoryCityManager;
global using data_StoryCityParam = Table.data_StoryCityParam;
global using data_StoryCityParamManager = Table.data_StoryCityParamManager;
global using data_RechargeManager = Table.data_RechargeManager;
