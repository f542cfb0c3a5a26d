/// <summary>
/// Callback types: one receives a purchased SKU id, the other receives nothing.
/// </summary>
public delegate void OnPurcasePackageSuccess(string skuId);

public delegate void OnFullSCreenExitClosedListener();
