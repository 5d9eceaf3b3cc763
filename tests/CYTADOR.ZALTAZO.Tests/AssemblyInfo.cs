// MAUI keeps the application, its essentials and the popup stack in static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
