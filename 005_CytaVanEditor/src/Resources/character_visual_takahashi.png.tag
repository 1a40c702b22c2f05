<Image />
