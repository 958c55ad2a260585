// Mono's Windows Forms is not safe to drive from several threads at once (the designer-editor tests of several
// parts open forms), and some parts keep process-wide settings: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
