// A material's fallback entry (where to get it) as the advance panel names it.
global using MaterialInfoDefault = stMaterialDefault;
