// Stands in for the event delegates of the store billing plugin (EL_PurchaseManager's events).
public delegate void EL_Event();

public delegate void EL_Event<T>(T aArg);
