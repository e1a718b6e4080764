/*
 * Raised by CloudController.onCloudMerge: clouds a and b have merged into the new cloud merged.
 */
public delegate void onCloudMergeHandler(CloudController a, CloudController b, CloudController merged);
