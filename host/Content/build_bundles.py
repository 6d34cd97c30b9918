# The engine's bundle build, for the stand-in's plain bundle format: reads games.json (per game
# context, its bundles and what each holds) and writes the content folder src/StreamingAssets:
# <base>/<context>/<platform>/<bundle>/<hash>/<bundle>, the manifest bundle and its hash file.
# The hash of a bundle is the MD5 of its file. A text asset may name its file ("textFile", beside
# games.json) instead of giving its text. Run after changing games.json: python3 build_bundles.py
import hashlib, json, os, shutil

here = os.path.dirname(os.path.abspath(__file__))
out = os.path.join(here, "..", "..", "src", "StreamingAssets")
spec = json.load(open(os.path.join(here, "games.json")))
shutil.rmtree(os.path.join(out, spec["basePath"]), ignore_errors=True)

def write(folder, name, data):
    h = hashlib.md5(data).hexdigest()
    os.makedirs(os.path.join(folder, name, h), exist_ok=True)
    open(os.path.join(folder, name, h, name), "wb").write(data)
    return h

for ctx, bundles in spec["contexts"].items():
    folder = os.path.join(out, spec["basePath"], ctx, spec["platform"])
    entries = {}
    for name, content in bundles.items():
        deps = content.pop("dependencies", [])
        for asset in content.get("assets", []):
            if "textFile" in asset:
                asset["text"] = open(os.path.join(here, asset.pop("textFile"))).read()
        data = json.dumps(dict(name=name, **content), indent=1).encode()
        entries[name] = {"hash": write(folder, name, data), "dependencies": deps}
    manifest = "%s_%s_%s" % (ctx, spec["platform"], spec["buildVersion"])
    data = json.dumps({"name": manifest, "assets": [{"name": "AssetBundleManifest", "type": "UnityEngine.AssetBundleManifest",
                                                     "value": {"bundles": entries}}]}, indent=1).encode()
    manifest_hash = write(folder, manifest, data)
    open(os.path.join(folder, manifest, "manifest_bundle_hash"), "w").write(manifest_hash)
